/*
 * Passes two Lesp settings into the init input: an extra value under AppEx and the pay notify
 * setting under Payurl_Weixin; the other hooks do nothing.
 */
using System.Collections.Generic;

namespace com.brabenor.platform
{
    class PlatformLesp : IPlatformInstance
    {
        public void InitPlatform(System.Collections.IDictionary ji)
        {
            // Reads the factory's last stored settings; both keys must exist or GetValue throws
            // KeyNotFoundException, and a non-string value fails the cast inside GetValue.
            PlatformConfig pf_config = PlatformFactory.config;

            string lesp_ex = pf_config.GetValue("Lesp_App_EX");
            string lesp_pay_notify = pf_config.GetValue("Lesp_Pay_Notify");

            // Values are forwarded unchanged as strings, with no check for empty text.
            JSONInput.Add(ji, InputKey.AppEx, lesp_ex);
            JSONInput.Add(ji, InputKey.Payurl_Weixin, lesp_pay_notify);
        }

        public void Login(System.Collections.IDictionary ji) { }
        public void Logout(System.Collections.IDictionary ji) { }
        public void MoreGame(System.Collections.IDictionary ji) { }
        public void Pay(System.Collections.IDictionary ji, Payorder order) { }
        public string GetClassName() { return "com.brabenor.platform.Lesp"; }
        public int GetPlatformType() { return (int)Platform.Lesp; }
        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config) { return config; }
        public void PayPrepare(System.Collections.IDictionary ji) { }
        public void SetUserData(System.Collections.IDictionary ji) { }
        public void GetUserData(System.Collections.IDictionary ji) { }
        public void Exit(System.Collections.IDictionary ji) { }
        public void Quit(System.Collections.IDictionary ji) { }
        public void CallEvent(System.Collections.IDictionary ji) { }
    }
}
