/*
 * Forwards the IPay settings into the init input and also packs a small nested entry as text; all
 * other hooks are empty.
 */
using System.Collections.Generic;

namespace com.brabenor.platform
{
    class PlatformIAppPay : IPlatformInstance
    {
        public void InitPlatform(System.Collections.IDictionary ji)
        {
            // Each GetValue throws KeyNotFoundException when its key is absent from the settings,
            // so all three IPay entries must be present.
            PlatformConfig pf_config = PlatformFactory.config;
            string appid = pf_config.GetValue("IPay_ID");
            string appkey = pf_config.GetValue("IPay_Key");
            string iply_pay_notify = pf_config.GetValue("IPay_Notify");

            JSONInput.Add(ji, InputKey.Appid, appid);
            JSONInput.Add(ji, InputKey.AppKey, appkey);
            // The notify setting goes under Payurl_Weixin, the same key the Jolo, Lesp, Meizu,
            // Qihoo and YYH classes use for their notify settings.
            JSONInput.Add(ji, InputKey.Payurl_Weixin, iply_pay_notify);
            // Builds a separate dictionary holding the number of Platform.YJ as Appid and the Game
            // value read from ji, then stores its GetText form under "Applestore"; Game reflects
            // whatever the caller put in ji before InitPlatform.
            System.Collections.IDictionary app_pf = new Dictionary<string, object>();
            JSONInput.Add(app_pf, InputKey.Appid, (int)Platform.YJ);
            JSONInput.Add(app_pf, InputKey.Game, JSONOutput.Get<string>(ji, InputKey.Game));
            JSONInput.Add(ji, "Applestore", JSONInput.GetText(app_pf));
        }
        public void Login(System.Collections.IDictionary ji) { }
        public void Logout(System.Collections.IDictionary ji) { }
        public void MoreGame(System.Collections.IDictionary ji) { }
        public void Pay(System.Collections.IDictionary ji, Payorder order) { }
        public string GetClassName() { return "com.brabenor.platform.IAppPay"; }
        public int GetPlatformType() { return (int)Platform.IAppPay; }
        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config) { return config; }
        public void PayPrepare(System.Collections.IDictionary ji) { }
        public void SetUserData(System.Collections.IDictionary ji) { }
        public void GetUserData(System.Collections.IDictionary ji) { }
        public void Exit(System.Collections.IDictionary ji) { }
        public void Quit(System.Collections.IDictionary ji) { }
        public void CallEvent(System.Collections.IDictionary ji) { }
    }
}
