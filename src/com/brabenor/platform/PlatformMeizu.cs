/*
 * Forwards the Meizu app id, app key and notify setting from the factory settings into the init
 * input; no other hook adds anything and GetConfig returns the passed dictionary as is.
 */
using System.Collections.Generic;

namespace com.brabenor.platform
{
    class PlatformMeizu : IPlatformInstance
    {
        public void InitPlatform(System.Collections.IDictionary ji)
        {
            // Depends on PlatformFactory.CreatePlatform having stored settings; otherwise the
            // field is null and the GetValue calls below throw.
            PlatformConfig pf_config = PlatformFactory.config;
            string meizu_appid = pf_config.GetValue("Meizu_APP_ID");
            string meizu_appkey = pf_config.GetValue("Meizu_APP_Key");
            string meizu_notify = pf_config.GetValue("Meizu_Notify");

            // The id is kept as text rather than parsed, unlike PlatformITools, so any string
            // passes through.
            JSONInput.Add(ji, InputKey.Appid, meizu_appid);
            JSONInput.Add(ji, InputKey.AppKey, meizu_appkey);
            JSONInput.Add(ji, InputKey.Payurl_Weixin, meizu_notify);
        }

        public void Login(System.Collections.IDictionary ji) { }
        public void Logout(System.Collections.IDictionary ji) { }
        public void MoreGame(System.Collections.IDictionary ji) { }
        public void Pay(System.Collections.IDictionary ji, Payorder order) { }
        public string GetClassName() { return "com.brabenor.platform.Meizu"; }
        public int GetPlatformType() { return (int)Platform.Meizu; }
        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config) { return config; }
        public void PayPrepare(System.Collections.IDictionary ji) { }
        public void SetUserData(System.Collections.IDictionary ji) { }
        public void GetUserData(System.Collections.IDictionary ji) { }
        public void Exit(System.Collections.IDictionary ji) { }
        public void Quit(System.Collections.IDictionary ji) { }
        public void CallEvent(System.Collections.IDictionary ji) { }
    }
}
