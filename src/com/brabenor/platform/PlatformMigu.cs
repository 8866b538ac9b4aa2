/*
 * Implements IPlatformInstance. During InitPlatform it writes five entries into ji: the integer
 * flag cm_online set to 1, and four settings read from the shared PlatformFactory.config. All five
 * use literal string keys rather than InputKey slots. Every other method is empty.
 */
using System.Collections.Generic;
using System.Collections;

namespace com.brabenor.platform
{
    class PlatformMigu : IPlatformInstance
	{
        public void InitPlatform(IDictionary ji)
        {
            PlatformConfig pc = PlatformFactory.config;
            // All four settings are read before any write, then added exactly as read, without
            // checks.
            string gameName = pc.GetValue("migu_game");
            string provider = pc.GetValue("migu_provider");
            string serviceTel = pc.GetValue("migu_service_tel");
            string loginNo = pc.GetValue("migu_login_no");
            // Here cm_online is 1, a fixed value not taken from config.
            JSONInput.Add(ji, "cm_online", 1);
            JSONInput.Add(ji, "gameName", gameName);
            JSONInput.Add(ji, "provider", provider);
            JSONInput.Add(ji, "serviceTel", serviceTel);
            JSONInput.Add(ji, "loginNo", loginNo);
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
            // The returned name ends in Cmgame and does not match the C# class name.
            return "com.brabenor.platform.Cmgame";
        }

        public int GetPlatformType()
        {
            // GetPlatformType casts Platform.Migu to its int value.
            return (int)Platform.Migu;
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
