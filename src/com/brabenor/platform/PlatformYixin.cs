/*
 * Implements IPlatformInstance. During InitPlatform it copies two notify settings from the shared
 * PlatformFactory.config into ji. All other methods leave ji and order as passed.
 */
using System.Collections.Generic;
using System.Collections;

namespace com.brabenor.platform
{
    class PlatformYixin : IPlatformInstance
	{
        public void InitPlatform(IDictionary ji)
        {
            PlatformConfig pc = PlatformFactory.config;
            string loginNotify = pc.GetValue("Yixin_Login_Notify");
            string payNotify = pc.GetValue("Yixin_Pay_Notify");
            // The login notify goes into Params2 and the pay notify into Params1. Other classes in
            // this folder also put their pay or notify URLs in Params1.
            JSONInput.Add(ji, InputKey.Params2, loginNotify);
            JSONInput.Add(ji, InputKey.Params1, payNotify);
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
        /// <summary>
        /// Pay ignores order and adds nothing to ji.
        /// </summary>
        public void Pay(IDictionary ji,Payorder order)
        {
        }

        public string GetClassName()
        {
            return "com.brabenor.platform.Yixin";
        }

        public int GetPlatformType()
        {
            return (int)Platform.Yixin;
        }

        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config)
        {
            // GetConfig returns the same dictionary object, with no features added.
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
