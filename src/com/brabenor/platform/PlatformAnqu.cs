/*
 * Adds the Anqu channel's extra setting and a nested record to the request during InitPlatform.
 * The other request calls leave the request untouched, and GetConfig hands back the caller's map
 * as it arrived.
 */
using System.Collections.Generic;

namespace com.brabenor.platform
{
    class PlatformAnqu :IPlatformInstance
    {
        public void InitPlatform(System.Collections.IDictionary ji)
        {
            // Reads the shared config that PlatformFactory holds.
            PlatformConfig pf_config = PlatformFactory.config;
            // Adds the extra settings first, then the same nested "Applestore" record that IAppPay
            // builds.
            string anqu_ex = pf_config.GetValue("Anqu_App_Ex");
            JSONInput.Add(ji, InputKey.AppEx, anqu_ex);
            System.Collections.IDictionary app_pf = new Dictionary<string, object>();
            // The record's app id is the YJ platform number, not Anqu's own.
            JSONInput.Add(app_pf, InputKey.Appid, (int)Platform.YJ);
            // Game must already be in the request before InitPlatform.
            JSONInput.Add(app_pf, InputKey.Game, JSONOutput.Get<string>(ji, InputKey.Game));
            // The record goes into the request as serialized text, not as a nested map.
            JSONInput.Add(ji, "Applestore", JSONInput.GetText(app_pf));
        }

        public void Login(System.Collections.IDictionary ji) { }
        public void Logout(System.Collections.IDictionary ji) { }
        public void MoreGame(System.Collections.IDictionary ji) { }
        public void Pay(System.Collections.IDictionary ji, Payorder order) { }
        /// <summary>
        /// The reported name drops the "Platform" prefix that the C# class name has.
        /// </summary>
        public string GetClassName() { return "com.brabenor.platform.Anqu"; }
        public int GetPlatformType() { return (int)Platform.Anqu; }
        /// <summary>
        /// Adds no features, so the caller's map comes back unchanged.
        /// </summary>
        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config) { return config; }
        public void PayPrepare(System.Collections.IDictionary ji) { }
        public void SetUserData(System.Collections.IDictionary ji) { }
        public void GetUserData(System.Collections.IDictionary ji) { }
        public void Exit(System.Collections.IDictionary ji) { }
        public void Quit(System.Collections.IDictionary ji) { }
        public void CallEvent(System.Collections.IDictionary ji) { }
    }
}
