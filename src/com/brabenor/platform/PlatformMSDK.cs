/*
 * Implements IPlatformInstance with two active steps that fill the caller's dictionary ji.
 * InitPlatform copies four settings from the shared PlatformFactory.config and sets cm_online to
 * 0. Pay adds the order's user_id plus two fixed strings. Nothing in the class checks that
 * InitPlatform ran before Pay.
 */
using System.Collections.Generic;
using System.Collections;

namespace com.brabenor.platform
{
    class PlatformMSDK:IPlatformInstance
	{
        public void InitPlatform(IDictionary ji)
        {
            PlatformConfig pc = PlatformFactory.config;
            string offerid = pc.GetValue("midas_offer_id");
            string appkey = pc.GetValue("midas_app_key");
            string appex = pc.GetValue("midas_app_ex");
            string migu = pc.GetValue("midas_migu");
            // The offer ID fills the InputKey.PlatformId slot as a string.
            JSONInput.Add(ji, InputKey.PlatformId, offerid);
            JSONInput.Add(ji, InputKey.AppKey, appkey);
            JSONInput.Add(ji, InputKey.AppEx, appex);
            JSONInput.Add(ji, "migu", migu);
            // Here cm_online is the integer 0, a constant not read from config.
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
            // OrderNo is taken from order.user_id via ToString, so a null order throws here before
            // any Pay entry is added.
            JSONInput.Add(ji, InputKey.OrderNo, order.user_id.ToString());
            // The userKey and Midas_EX values are constants and do not depend on the order.
            JSONInput.Add(ji, "userKey", "skey");
            JSONInput.Add(ji, "Midas_EX", ",0,1");
        }

        public string GetClassName()
        {
            return "com.brabenor.platform.MSDK";
        }

        public int GetPlatformType()
        {
            return (int)Platform.MSDK;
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
