/*
 * Implements IPlatformInstance. Its only effect is to write values into the caller's dictionary
 * ji. InitPlatform reads three settings from the shared PlatformFactory.config and stores them
 * under InputKey slots. Pay adds two order fields. Every other method leaves its arguments
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace com.brabenor.platform
{
    class PlatformAS : IPlatformInstance
	{
        public void InitPlatform(IDictionary ji)
        {
            PlatformConfig pc = PlatformFactory.config;
            // If the value read for As_App_ID is null, non-numeric or outside int range,
            // Int32.Parse throws, and InitPlatform stops before any key is added to ji.
            int appId = Int32.Parse(pc.GetValue("As_App_ID"));
            string key = pc.GetValue("As_App_Key");
            string notify = pc.GetValue("As_Login_Url");
            JSONInput.Add(ji, InputKey.PlatformId, appId);
            JSONInput.Add(ji, InputKey.AppKey, key);
            // The login URL is stored in Params2, not Params1.
            JSONInput.Add(ji, InputKey.Params2, notify);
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
            // OrderNo is filled from the order's user_id converted to text, while PlatformCode
            // gets the integer 0 rather than a string.
            JSONInput.Add(ji, InputKey.OrderNo, order.user_id.ToString());
            JSONInput.Add(ji, InputKey.PlatformCode, 0);
        }

        public string GetClassName()
        {
            return "com.brabenor.platform.AS";
        }

        public int GetPlatformType()
        {
            return (int)Platform.As;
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
