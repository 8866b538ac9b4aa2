/*
 * Implements IPlatformInstance. During InitPlatform it copies a pay notify URL and an extra value
 * from the shared PlatformFactory.config into ji, under InputKey.Params1 and InputKey.AppEx. Every
 * other method is empty.
 */
using System.Collections.Generic;
using System.Collections;

namespace com.brabenor.platform
{
    class PlatformUUCun : IPlatformInstance
	{
        public void InitPlatform(IDictionary ji)
        {
            PlatformConfig pc = PlatformFactory.config;
            string notify = pc.GetValue("UUCun_Pay_Notify");
            string appEx = pc.GetValue("UUCun_App_Ex");
            // The notify URL is added before AppEx. Both go in exactly as read from config, with
            // no check.
            JSONInput.Add(ji, InputKey.Params1, notify);
            JSONInput.Add(ji, InputKey.AppEx, appEx);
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
            return "com.brabenor.platform.UUCun";
        }

        public int GetPlatformType()
        {
            return (int)Platform.UUCun;
        }

        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config)
        {
            // GetConfig returns the same dictionary object it was given.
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
