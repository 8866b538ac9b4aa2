/*
 * Implements IPlatformInstance by copying an app ID and an app key from the shared
 * PlatformFactory.config into ji during InitPlatform. Every other method leaves its arguments
 * unchanged.
 */
using System.Collections.Generic;
using System.Collections;

namespace com.brabenor.platform
{
    class PlatformGuopan : IPlatformInstance
	{
        public void InitPlatform(IDictionary ji)
        {
            PlatformConfig pc = PlatformFactory.config;
            string appid = pc.GetValue("Guopan_App_ID");
            string key = pc.GetValue("Guopan_App_Key");
            // The app ID is stored as the string read from config, without parsing. No numeric
            // check happens here, so a non-numeric value passes through without error.
            JSONInput.Add(ji, InputKey.PlatformId, appid);
            JSONInput.Add(ji, InputKey.AppKey, key);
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
        /// Pay neither reads order nor writes to ji.
        /// </summary>
        public void Pay(IDictionary ji,Payorder order)
        {
        }

        public string GetClassName()
        {
            return "com.brabenor.platform.Guopan";
        }

        public int GetPlatformType()
        {
            return (int)Platform.Guopan;
        }

        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config)
        {
            // GetConfig returns the same dictionary object it was given.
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
