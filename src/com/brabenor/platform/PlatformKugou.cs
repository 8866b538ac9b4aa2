/*
 * Implements IPlatformInstance. InitPlatform writes one fixed flag into ji: cm_online, set to the
 * integer 0. No config value reaches ji, and every other method is empty.
 */
using System.Collections.Generic;
using System.Collections;
namespace com.brabenor.platform
{
    class PlatformKugou : IPlatformInstance
	{
        public void InitPlatform(IDictionary ji)
        {
            PlatformConfig pc = PlatformFactory.config;
            // The value is a constant, so it does not change with the contents of
            // PlatformFactory.config.
            JSONInput.Add(ji, "cm_online", 0);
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
            // GetClassName returns a fixed string. The string is not derived from the C# type
            // name.
            return "com.brabenor.platform.Kugou";
        }

        public int GetPlatformType()
        {
            return (int)Platform.Kugou;
        }

        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config)
        {
            // GetConfig returns its argument unchanged.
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
