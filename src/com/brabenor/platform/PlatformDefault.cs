/*
 * Two placeholder IPlatformInstance implementations that the factory uses for platforms with no
 * class of their own; each stores the class name and Platform value it was built with and returns
 * them from GetClassName and GetPlatformType. Every other hook is empty and GetConfig hands back
 * the passed dictionary unchanged, except that PlatformDefault2 copies the shared factory settings
 * into the input dictionary during InitPlatform.
 */
using System.Collections.Generic;

namespace com.brabenor.platform
{
    class PlatformDefault2 : IPlatformInstance {
        private string c_name;
        private Platform p;

        public PlatformDefault2(string c_name,Platform p) {
            this.c_name= c_name;
            this.p= p;
        }

        public void InitPlatform(System.Collections.IDictionary ji) {
            // Reads the settings stored by the last PlatformFactory.CreatePlatform call; before
            // any such call the field is null and the next line throws.
            PlatformConfig pf_config = PlatformFactory.config;
            Dictionary<string, object> dic = pf_config.GetDictionary();
            // Every setting, including the Platform entry itself, is written under its own key
            // with its original value object.
            foreach (KeyValuePair<string, object> pair in dic) {
                JSONInput.Add(ji, pair.Key, pair.Value);
            }
        }
        public void Login(System.Collections.IDictionary ji) { }
        public void Logout(System.Collections.IDictionary ji) { }
        public void MoreGame(System.Collections.IDictionary ji) { }
        public void Pay(System.Collections.IDictionary ji, Payorder order) { }
        public string GetClassName() { return c_name; }
        public int GetPlatformType() { return (int)p; }
        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config) { return config; }
        public void PayPrepare(System.Collections.IDictionary ji) { }
        public void SetUserData(System.Collections.IDictionary ji) { }
        public void GetUserData(System.Collections.IDictionary ji) { }
        public void Exit(System.Collections.IDictionary ji) { }
        public void Quit(System.Collections.IDictionary ji) { }
        public void CallEvent(System.Collections.IDictionary ji) { }
    }

    /// <summary>
    /// Unlike PlatformDefault2, InitPlatform here adds nothing, so no settings reach the input
    /// dictionary for these platforms.
    /// </summary>
    class PlatformDefault : IPlatformInstance
    {
        private string c_name;
        private Platform p;

        public PlatformDefault(string c_name, Platform p)
        {
            this.c_name = c_name;
            this.p = p;
        }

        public void InitPlatform(System.Collections.IDictionary ji) { }
        public void Login(System.Collections.IDictionary ji) { }
        public void Logout(System.Collections.IDictionary ji) { }
        public void MoreGame(System.Collections.IDictionary ji) { }
        public void Pay(System.Collections.IDictionary ji, Payorder order) { }
        public string GetClassName() { return c_name; }
        /// <summary>
        /// The enum is returned as its underlying number, for example (int)Platform.Vivo for a Vivo
        /// instance.
        /// </summary>
        public int GetPlatformType() { return (int)p; }
        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config) { return config; }
        public void PayPrepare(System.Collections.IDictionary ji) { }
        public void SetUserData(System.Collections.IDictionary ji) { }
        public void GetUserData(System.Collections.IDictionary ji) { }
        public void Exit(System.Collections.IDictionary ji) { }
        public void Quit(System.Collections.IDictionary ji) { }
        public void CallEvent(System.Collections.IDictionary ji) { }
    }
}
