/*
 * Implements IPlatformInstance by copying two settings from the shared PlatformFactory.config into
 * ji during InitPlatform: one under InputKey.AppEx and one under InputKey.Params1. All other
 * methods are empty.
 */
using System.Collections.Generic;
using System.Collections;

namespace com.brabenor.platform
{
    class PlatformLetv : IPlatformInstance
	{
        public void InitPlatform(IDictionary ji)
        {
            PlatformConfig pc = PlatformFactory.config;
            string code = pc.GetValue("Letv_App_EX");
            string notify = pc.GetValue("Letv_Pay_Notify");
            // Both values are stored exactly as read, with no parsing or check.
            JSONInput.Add(ji, InputKey.AppEx, code);
            JSONInput.Add(ji, InputKey.Params1, notify);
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
        public void Pay(IDictionary ji,Payorder order)
        {
        }

        public string GetClassName()
        {
            // The returned name is spelled LeTV, which differs in case from the C# class name
            // PlatformLetv.
            return "com.brabenor.platform.LeTV";
        }

        public int GetPlatformType()
        {
            return (int)Platform.Letv;
        }

        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config)
        {
            // GetConfig passes the dictionary back unchanged.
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
