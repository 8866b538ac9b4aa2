/*
 * Implements IPlatformInstance. During InitPlatform it copies an app name and a notify URL from
 * the shared PlatformFactory.config into ji, under InputKey.AppName and InputKey.Params1. All
 * other methods leave their arguments unchanged.
 */
using System.Collections.Generic;
using System.Collections;

namespace com.brabenor.platform
{
    class PlatformUC:IPlatformInstance
	{
        public void InitPlatform(IDictionary ji)
        {
            PlatformConfig pc = PlatformFactory.config;
            string appname = pc.GetValue("UCSA_App_Name");
            string notify = pc.GetValue("UCSA_Notify_URL");
            // No app ID or key is sent; the name and URL are stored as read.
            JSONInput.Add(ji, InputKey.AppName, appname);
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
            return "com.brabenor.platform.UC";
        }

        public int GetPlatformType()
        {
            // The enum member is UCSA, matching the UCSA_ config keys, while GetClassName ends in
            // UC.
            return (int)Platform.UCSA;
        }

        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config)
        {
            // GetConfig returns its argument unchanged.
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
