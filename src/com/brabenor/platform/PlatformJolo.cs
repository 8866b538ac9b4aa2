/*
 * Copies three Jolo settings into the init input under the shared Appid, AppName and Payurl_Weixin
 * keys; every other hook is empty and GetConfig returns its argument unchanged.
 */
using System.Collections.Generic;

namespace com.brabenor.platform
{
    class PlatformJolo : IPlatformInstance
    {
        public void InitPlatform(System.Collections.IDictionary ji)
        {
            // Settings come from the static field set by PlatformFactory.CreatePlatform, so this
            // works only after a factory call; a missing key makes GetValue throw
            // KeyNotFoundException.
            PlatformConfig pf_config = PlatformFactory.config;

            string jolo_game_code = pf_config.GetValue("Jolo_Game_Code");
            string jolo_game_name = pf_config.GetValue("Jolo_Game_Name");
            string jolo_notify = pf_config.GetValue("Jolo_Notify_URL");

            // The game code fills Appid and is passed as the raw string, not parsed to a number.
            JSONInput.Add(ji, InputKey.Appid, jolo_game_code);
            JSONInput.Add(ji, InputKey.AppName, jolo_game_name);
            JSONInput.Add(ji, InputKey.Payurl_Weixin, jolo_notify);
        }

        public void Login(System.Collections.IDictionary ji) { }
        public void Logout(System.Collections.IDictionary ji) { }
        public void MoreGame(System.Collections.IDictionary ji) { }
        public void Pay(System.Collections.IDictionary ji, Payorder order) { }
        public string GetClassName() { return "com.brabenor.platform.Jolo"; }
        public int GetPlatformType() { return (int)Platform.Jolo; }
        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config) { return config; }
        public void PayPrepare(System.Collections.IDictionary ji) { }
        public void SetUserData(System.Collections.IDictionary ji) { }
        public void GetUserData(System.Collections.IDictionary ji) { }
        public void Exit(System.Collections.IDictionary ji) { }
        public void Quit(System.Collections.IDictionary ji) { }
        public void CallEvent(System.Collections.IDictionary ji) { }
    }
}
