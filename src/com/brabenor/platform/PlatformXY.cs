/*
 * Implements IPlatformInstance with two active steps. InitPlatform copies an app ID, a key and a
 * scheme from the shared PlatformFactory.config into ji. Pay sets InputKey.PlatformCode to the
 * string "0" without reading order. All other methods are empty.
 */
using System.Collections.Generic;
using System.Collections;

namespace com.brabenor.platform
{
    class PlatformXY : IPlatformInstance
	{
        public void InitPlatform(IDictionary ji)
        {
            PlatformConfig pc = PlatformFactory.config;
            string appid = pc.GetValue("XY_APP_ID");
            string key = pc.GetValue("XY_APP_KEY");
            string scheme = pc.GetValue("XY_APP_SCHEME");
            JSONInput.Add(ji, InputKey.PlatformId, appid);
            JSONInput.Add(ji, InputKey.AppKey, key);
            // The scheme setting is stored under InputKey.AppEx.
            JSONInput.Add(ji, InputKey.AppEx, scheme);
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
            // PlatformCode here is the text "0", not the integer 0, so any check of the value's
            // type sees a string.
            JSONInput.Add(ji, InputKey.PlatformCode, "0");
        }

        public string GetClassName()
        {
            return "com.brabenor.platform.XY";
        }

        public int GetPlatformType()
        {
            return (int)Platform.XY;
        }

        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config)
        {
            // GetConfig returns the same dictionary object it receives.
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
