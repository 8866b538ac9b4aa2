/*
 * Implements IPlatformInstance with a single active step. InitPlatform copies the KO_Notify
 * setting from the shared PlatformFactory.config into ji under InputKey.Params1. Every other call
 * is empty, so ji and order are left as passed.
 */
using System.Collections.Generic;
using System.Collections;

namespace com.brabenor.platform
{
    class PlatformKO : IPlatformInstance
	{
        public void InitPlatform(IDictionary ji)
        {
            PlatformConfig pc = PlatformFactory.config;
            string notify = pc.GetValue("KO_Notify");
            // This is the only entry the class adds to ji; no ID or key is written.
            JSONInput.Add(ji, InputKey.Params1, notify);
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
        public void Pay(IDictionary ji,Payorder order)
        {
        }

        public string GetClassName()
        {
            return "com.brabenor.platform.KO";
        }

        public int GetPlatformType()
        {
            return (int)Platform.KO;
        }

        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config)
        {
            // GetConfig hands back the caller's dictionary object as is.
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
