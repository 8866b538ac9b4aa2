/*
 * Prepares App Store data for the ZhiJian channel and tags each payment with the buyer's id.
 * InitPlatform parses a numeric store id from PlatformFactory.config, pairs it with the
 * Platform_Check value already in ji, and stores that pair as text under Applestore. Pay adds the
 * order's user id to ji. The remaining methods do nothing.
 */
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;

namespace com.brabenor.platform
{
    internal class PlatformZhiJian : IPlatformInstance
    {
        public void InitPlatform(IDictionary ji)
        {
            // int.Parse throws for an empty, non-numeric or out-of-range value such as
            // "3000000000", so ji is left untouched.
            int tempValue = int.Parse(PlatformFactory.config.GetValue("Appstore_ID"));
            IDictionary dictionary = new Dictionary<string, object>();
            JSONInput.Add(dictionary, InputKey.Ios_Appid, tempValue);
            JSONInput.Add(dictionary, InputKey.Platform_Check, JSONOutput.Get<string>(ji, InputKey.Platform_Check));
            JSONInput.Add(ji, "Applestore", JSONInput.GetText(dictionary));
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

        public void Pay(IDictionary ji, Payorder order)
        {
            // order must be non-null; user_id is converted with ToString, so 42 becomes "42".
            JSONInput.Add(ji, InputKey.AS_UserName, order.user_id.ToString());
        }

        public string GetClassName()
        {
            string className = "com.brabenor.platform.zj";
            return className;
        }

        /// <summary>
        /// The ordinal of Platform.ZhiJian (46).
        /// </summary>
        public int GetPlatformType()
        {
            return (int)Platform.ZhiJian;
        }

        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config)
        {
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
