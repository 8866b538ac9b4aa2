/*
 * Forwards six YYH settings into the init input, joining pairs of them into comma-separated
 * strings; no other hook adds anything.
 */
using System.Collections.Generic;

namespace com.brabenor.platform
{
    class PlatformYYH : IPlatformInstance
    {
        public void InitPlatform(System.Collections.IDictionary ji)
        {
            // All six keys must be present or GetValue throws KeyNotFoundException, and the
            // settings must have been stored by PlatformFactory.CreatePlatform first.
            PlatformConfig pf_config = PlatformFactory.config;
            string login_id = pf_config.GetValue("YYH_Login_ID");
            string login_key = pf_config.GetValue("YYH_Login_Key");
            string iapp_id = pf_config.GetValue("YYH_IApp_ID");
            string iapp_private_key = pf_config.GetValue("YYH_IApp_Private_Key");
            string iapp_public_key = pf_config.GetValue("YYH_IApp_Public_Key");
            string yyh_pay_notify = pf_config.GetValue("YYH_Pay_Notify");

            JSONInput.Add(ji, InputKey.Appid, iapp_id);
            // Private key first, then public key, comma-joined: "A" and "B" give "A,B"; a key that
            // itself contains a comma makes the joined text ambiguous.
            JSONInput.Add(ji, InputKey.AppKey, iapp_private_key + "," + iapp_public_key);
            // Login id and key share AppEx in the same comma-joined order, id first.
            JSONInput.Add(ji, InputKey.AppEx, login_id + "," + login_key);
            JSONInput.Add(ji, InputKey.Payurl_Weixin, yyh_pay_notify);
        }
        public void Login(System.Collections.IDictionary ji) { }
        public void Logout(System.Collections.IDictionary ji) { }
        public void MoreGame(System.Collections.IDictionary ji) { }
        public void Pay(System.Collections.IDictionary ji, Payorder order) { }
        public string GetClassName() { return "com.brabenor.platform.YYH"; }
        public int GetPlatformType() { return (int)Platform.YYH; }
        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config) { return config; }
        public void PayPrepare(System.Collections.IDictionary ji) { }
        public void SetUserData(System.Collections.IDictionary ji) { }
        public void GetUserData(System.Collections.IDictionary ji) { }
        public void Exit(System.Collections.IDictionary ji) { }
        public void Quit(System.Collections.IDictionary ji) { }
        public void CallEvent(System.Collections.IDictionary ji) { }
    }
}
