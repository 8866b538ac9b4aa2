/*
 * Passes the iTools app id and key to the init input and reports a login flag on each Login call;
 * the remaining hooks are empty.
 */
using System.Collections.Generic;

namespace com.brabenor.platform
{
    class PlatformITools : IPlatformInstance
    {
        /// <summary>
        /// Reset to false by InitPlatform; nothing in this class sets it to true, so any true value
        /// comes from an outside setter.
        /// </summary>
        public bool IsLogin { get; set; }
        public void InitPlatform(System.Collections.IDictionary ji)
        {
            PlatformConfig pf_config = PlatformFactory.config;
            IsLogin = false;
            // int.Parse throws FormatException on non-numeric text and OverflowException past the
            // Int32 range, and Appid goes in as an int here rather than as the string most
            // platforms pass.
            int itools_id = int.Parse(pf_config.GetValue("Itools_App_ID"));
            string itools_key = pf_config.GetValue("Itools_App_Key");
            JSONInput.Add(ji, InputKey.Appid, itools_id);
            JSONInput.Add(ji, InputKey.AppKey, itools_key);
        }

        public void Login(System.Collections.IDictionary ji)
        {
            // The flag is read at call time, so a login state set after InitPlatform shows up
            // here.
            JSONInput.Add(ji, InputKey.TelPay, IsLogin ? 1 : 0);
        }

        public void Logout(System.Collections.IDictionary ji) { }
        public void MoreGame(System.Collections.IDictionary ji) { }
        public void Pay(System.Collections.IDictionary ji, Payorder order) { }
        public string GetClassName() { return "com.brabenor.platform.IToolsSDKAgent"; }
        public int GetPlatformType() { return (int)Platform.ITools; }
        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config) { return config; }
        public void PayPrepare(System.Collections.IDictionary ji) { }
        public void SetUserData(System.Collections.IDictionary ji) { }
        public void GetUserData(System.Collections.IDictionary ji) { }
        public void Exit(System.Collections.IDictionary ji) { }
        public void Quit(System.Collections.IDictionary ji) { }
        public void CallEvent(System.Collections.IDictionary ji) { }
    }
}
