/*
 * Forwards four midas settings at init and adds fixed entries to each pay request; login, logout
 * and the remaining hooks are empty.
 */
using System.Collections.Generic;

namespace com.brabenor.platform
{
    class PlatformMidas : IPlatformInstance
    {
        public void InitPlatform(System.Collections.IDictionary ji)
        {
            PlatformConfig pf_config = PlatformFactory.config;

            // Keys are lower-case here, unlike most platforms, and with the default comparer built
            // by the Config constructor the lookup is case-sensitive, so they must match exactly.
            string offer_id = pf_config.GetValue("midas_offer_id");
            string app_key = pf_config.GetValue("midas_app_key");
            string app_ex = pf_config.GetValue("midas_app_ex");
            string midas_migu = pf_config.GetValue("midas_migu");

            JSONInput.Add(ji, InputKey.Appid, offer_id);
            JSONInput.Add(ji, InputKey.AppKey, app_key);
            JSONInput.Add(ji, InputKey.AppEx, app_ex);
            // Besides the settings, two literal keys are added: "migu" with the configured text
            // and "cm_online" fixed at the number 0.
            JSONInput.Add(ji, "migu", midas_migu);
            JSONInput.Add(ji, "cm_online", 0);
        }

        public void Login(System.Collections.IDictionary input) { }
        public void Logout(System.Collections.IDictionary json) { }

        public void MoreGame(System.Collections.IDictionary json) { }

        /// <summary>
        /// Reads only the order's user_id, turned to text for RoleID; the other two entries are
        /// fixed strings added on every call, and a null order throws NullReferenceException.
        /// </summary>
        public void Pay(System.Collections.IDictionary ji, Payorder order)
        {
            JSONInput.Add(ji, InputKey.RoleID, order.user_id.ToString());
            JSONInput.Add(ji, "userKey", "skey");
            JSONInput.Add(ji, "Midas_EX", ",0,1");
        }

        public string GetClassName() { return "com.brabenor.platform.MidasPay"; }
        public int GetPlatformType() { return (int)Platform.Midas; }
        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config) { return config; }
        public void PayPrepare(System.Collections.IDictionary ji) { }
        public void SetUserData(System.Collections.IDictionary ji) { }
        public void GetUserData(System.Collections.IDictionary ji) { }
        public void Exit(System.Collections.IDictionary ji) { }
        public void Quit(System.Collections.IDictionary ji) { }
        public void CallEvent(System.Collections.IDictionary ji) { }
    }
}
