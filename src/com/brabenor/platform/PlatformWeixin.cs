/*
 * Supplies only the Weixin_ID setting as Appid at init; every other hook is empty and GetConfig
 * returns its argument unchanged.
 */
using System.Collections.Generic;

namespace com.brabenor.platform
{
    class PlatformWeixin : IPlatformInstance
    {
        public void InitPlatform(System.Collections.IDictionary ji)
        {
            PlatformConfig pf_config = PlatformFactory.config;
            // Throws KeyNotFoundException if Weixin_ID is absent, or NullReferenceException if the
            // factory has not stored settings yet.
            JSONInput.Add(ji, InputKey.Appid, pf_config.GetValue("Weixin_ID"));
        }

        public void Login(System.Collections.IDictionary ji) { }
        public void Logout(System.Collections.IDictionary ji) { }
        public void MoreGame(System.Collections.IDictionary ji) { }
        public void Pay(System.Collections.IDictionary ji, Payorder order) { }
        public string GetClassName() { return "com.brabenor.platform.Weixin"; }
        /// <summary>
        /// Reports the number of Platform.YJ, so a caller comparing platform types sees this
        /// instance as YJ.
        /// </summary>
        public int GetPlatformType() { return (int)Platform.YJ; }
        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config) { return config; }
        public void PayPrepare(System.Collections.IDictionary ji) { }
        public void SetUserData(System.Collections.IDictionary ji) { }
        public void GetUserData(System.Collections.IDictionary ji) { }
        public void Exit(System.Collections.IDictionary ji) { }
        public void Quit(System.Collections.IDictionary ji) { }
        public void CallEvent(System.Collections.IDictionary ji) { }
    }
}
