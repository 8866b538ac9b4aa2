/*
 * Registers the Yijie platform with no behaviour of its own. Every interface method is empty
 * except the two that identify the platform, and GetConfig passes the feature map back untouched.
 */
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;

namespace com.brabenor.platform
{
    public class PlatformYijie : IPlatformInstance
    {
        public void InitPlatform(IDictionary ji)
        {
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
        }

        public string GetClassName()
        {
            // The returned name differs from this type's full name,
            // com.brabenor.platform.PlatformYijie, so it cannot be derived from the type.
            string className = "com.brabenor.platform.Yijie";
            return className;
        }

        /// <summary>
        /// The ordinal of Platform.Yijie (45), so inserting or reordering enum members changes it.
        /// </summary>
        public int GetPlatformType()
        {
            return (int)Platform.Yijie;
        }

        /// <summary>
        /// Returns the same dictionary instance it received, so the caller sees no features added
        /// or removed.
        /// </summary>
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
