/*
 * Implements IPlatformInstance with a single active step. InitPlatform reads Appstore_ID from the
 * shared PlatformFactory.config, parses it to an int and writes it into ji under
 * InputKey.PlatformId. Every other call leaves ji unchanged, and GetConfig returns the same
 * dictionary object it receives.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace com.brabenor.platform
{
    class PlatformAppstore : IPlatformInstance
	{
        public void InitPlatform(IDictionary ji)
        {
            PlatformConfig pc = PlatformFactory.config;
            // A null, non-numeric or out-of-range Appstore_ID makes Int32.Parse throw before ji is
            // touched.
            int appId = Int32.Parse(pc.GetValue("Appstore_ID"));
            JSONInput.Add(ji, InputKey.PlatformId, appId);
        }

        public void Login(IDictionary ji)
        {
        }
        public void Logout(IDictionary ji)
        {
        }
        public void MoreGame(IDictionary ji)
        {
        }
        /// <summary>
        /// Pay ignores order and adds nothing to ji.
        /// </summary>
        public void Pay(IDictionary ji,Payorder order)
        {
        }

        public string GetClassName()
        {
            return "com.brabenor.platform.Appstore";
        }

        public int GetPlatformType()
        {
            return (int)Platform.Appstore;
        }

        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config)
        {
            return config;
        }

        public void PayPrepare(IDictionary ji)
        {
        }
        public void SetUserData(IDictionary ji)
        {
        }

        public void GetUserData(IDictionary ji)
        {
        }

        public void Exit(IDictionary ji)
        {
        }

        public void Quit(IDictionary ji)
        {
        }

        public void CallEvent(IDictionary ji)
        {
        }
	}
}
