/*
 * Passes the Qihoo app name, notify setting and a combined extra value into the init input, and
 * marks each pay request with a fixed Qihoo_EX entry; the other hooks are empty.
 */
using System.Collections.Generic;

namespace com.brabenor.platform
{
    class PlatformQihoo : IPlatformInstance
    {
        public void InitPlatform(System.Collections.IDictionary ji)
        {
            // Requires a prior PlatformFactory.CreatePlatform call; each of the four keys must
            // exist or GetValue throws KeyNotFoundException.
            PlatformConfig pf_config = PlatformFactory.config;

            bool qihoo_landscape = pf_config.GetValue("qihoo_landscape") == "1";
            bool qihoo_offline = pf_config.GetValue("qihoo_offline") == "1";
            string qihoo_appname = pf_config.GetValue("qihoo_appname");
            string qihoo_notify = pf_config.GetValue("qihoo_notify");

            JSONInput.Add(ji, InputKey.AppName, qihoo_appname);
            JSONInput.Add(ji, InputKey.Payurl_Weixin, qihoo_notify);
            // AppEx joins the raw landscape and offline settings with a comma, so "1" and "0"
            // become "1,0".
            JSONInput.Add(ji, InputKey.AppEx, pf_config.GetValue("qihoo_landscape") + "," + pf_config.GetValue("qihoo_offline"));
        }

        public void Login(System.Collections.IDictionary ji) { }
        public void Logout(System.Collections.IDictionary ji) { }
        public void MoreGame(System.Collections.IDictionary ji) { }
        public void Pay(System.Collections.IDictionary ji, Payorder order)
        {
            // The same literal text is added on every pay call, whatever the order holds.
            JSONInput.Add(ji, "Qihoo_EX", " , ");
        }
        public string GetClassName() { return "com.brabenor.platform.Qihoo360"; }
        public int GetPlatformType() { return (int)Platform.Qihoo360; }
        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config) { return config; }
        public void PayPrepare(System.Collections.IDictionary ji) { }
        public void SetUserData(System.Collections.IDictionary ji) { }
        public void GetUserData(System.Collections.IDictionary ji) { }
        public void Exit(System.Collections.IDictionary ji) { }
        public void Quit(System.Collections.IDictionary ji) { }
        public void CallEvent(System.Collections.IDictionary ji) { }
    }
}
