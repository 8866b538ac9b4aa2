/*
 * Passes the single YFT_APP_KEY setting into the init input under AppKey; all other hooks are
 * empty and GetConfig returns the dictionary it is given.
 */
using System.Collections.Generic;

namespace com.brabenor.platform
{
    class PlatformYufutong : IPlatformInstance
    {
        public void InitPlatform(System.Collections.IDictionary ji)
        {
            // Relies on PlatformFactory.CreatePlatform having run; before that the static field is
            // null and the GetValue call below throws.
            PlatformConfig pf_config = PlatformFactory.config;

            string appkey = pf_config.GetValue("YFT_APP_KEY");

            // Unlike most platforms here, no Appid is added, only the key.
            JSONInput.Add(ji, InputKey.AppKey, appkey);
        }
        public void Login(System.Collections.IDictionary ji) { }
        public void Logout(System.Collections.IDictionary ji) { }
        public void MoreGame(System.Collections.IDictionary ji) { }
        public void Pay(System.Collections.IDictionary ji, Payorder order) { }
        public string GetClassName() { return "com.brabenor.platform.Yufutong"; }
        public int GetPlatformType() { return (int)Platform.Yufutong; }
        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config) { return config; }
        public void PayPrepare(System.Collections.IDictionary ji) { }
        public void SetUserData(System.Collections.IDictionary ji) { }
        public void GetUserData(System.Collections.IDictionary ji) { }
        public void Exit(System.Collections.IDictionary ji) { }
        public void Quit(System.Collections.IDictionary ji) { }
        public void CallEvent(System.Collections.IDictionary ji) { }
    }
}
