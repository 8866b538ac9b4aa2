/*
 * Needs no settings: InitPlatform adds nothing, and the only hook with a body is Pay, which marks
 * each payment with a fixed PayIcc value.
 */
using System.Collections.Generic;

namespace com.brabenor.platform
{
    class PlatformYSDK : IPlatformInstance
    {
        public void InitPlatform(System.Collections.IDictionary ji) { }
        public void Login(System.Collections.IDictionary ji) { }
        public void Logout(System.Collections.IDictionary ji) { }
        public void MoreGame(System.Collections.IDictionary ji) { }
        /// <summary>
        /// The order is ignored and the same ",0" text is added on every call, so this can run even
        /// before the factory's settings exist.
        /// </summary>
        public void Pay(System.Collections.IDictionary ji, Payorder order)
        {
            JSONInput.Add(ji, InputKey.PayIcc, ",0");
        }
        public string GetClassName() { return "com.brabenor.platform.YSDK"; }
        public int GetPlatformType() { return (int)Platform.YSDK; }
        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config) { return config; }
        public void PayPrepare(System.Collections.IDictionary ji) { }
        public void SetUserData(System.Collections.IDictionary ji) { }
        public void GetUserData(System.Collections.IDictionary ji) { }
        public void Exit(System.Collections.IDictionary ji) { }
        public void Quit(System.Collections.IDictionary ji) { }
        public void CallEvent(System.Collections.IDictionary ji) { }
    }
}
