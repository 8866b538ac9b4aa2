/*
 * Implements IPlatformInstance by copying three settings from the shared PlatformFactory.config
 * into the caller's dictionary ji during InitPlatform. No other method changes ji.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace com.brabenor.platform
{
    class PlatformBaidu:IPlatformInstance
	{
        public void InitPlatform(IDictionary ji)
        {
            PlatformConfig pc = PlatformFactory.config;
            // All three values are read before the app ID is parsed. A parse failure therefore
            // leaves ji without any of the three entries.
            string appid = pc.GetValue("Baidu_APP_ID");
            string key = pc.GetValue("Baidu_APP_Key");
            string notify = pc.GetValue("Baidu_Notify");
            // Int32.Parse throws on a null, non-numeric or out-of-int-range Baidu_APP_ID. For
            // example, "12345" becomes 12345 and is stored as an int, not as text.
            int appId = Int32.Parse(appid);
            JSONInput.Add(ji, InputKey.PlatformId, appId);
            JSONInput.Add(ji, InputKey.AppKey, key);
            // The notify value goes into Params1.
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
            return "com.brabenor.platform.Baidu";
        }

        public int GetPlatformType()
        {
            return (int)Platform.Baidu;
        }

        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config)
        {
            // GetConfig returns the caller's own dictionary unchanged and adds no features.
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
