/*
 * Implements IPlatformInstance by reading seven settings from the shared PlatformFactory.config in
 * InitPlatform and writing them into the caller's dictionary ji. Only the app ID uses an InputKey
 * slot. The other six go under literal string keys, so any reader of ji must use exactly those
 * spellings. All other methods leave ji unchanged.
 */
using System.Collections.Generic;
using System.Collections;

namespace com.brabenor.platform
{
    class PlatformHuawei : IPlatformInstance
	{
        public void InitPlatform(IDictionary ji)
        {
            PlatformConfig pc = PlatformFactory.config;
            // All seven values are read first and only then written, so every config read finishes
            // before ji changes.
            string appid = pc.GetValue("Huawei_App_ID");
            string payId = pc.GetValue("Huawei_Pay_ID");
            string buoyPrivate = pc.GetValue("Huawei_Buoy_Rsa_Private");
            string payPrivate = pc.GetValue("Huawei_Pay_Rsa_Private");
            string payPublic = pc.GetValue("Huawei_Pay_Rsa_Public");
            string username = pc.GetValue("Huawei_User_Name");
            string landscape = pc.GetValue("Huawei_Landscape");
            // The app ID is passed on as text, without parsing.
            JSONInput.Add(ji, InputKey.PlatformId, appid);
            JSONInput.Add(ji, "pay_id", payId);
            // The three RSA entries are copied verbatim from config, with no format check here.
            JSONInput.Add(ji, "buoy_rsa_private", buoyPrivate);
            JSONInput.Add(ji, "pay_rsa_private", payPrivate);
            JSONInput.Add(ji, "pay_rsa_public", payPublic);
            JSONInput.Add(ji, "user_name", username);
            // landscape is kept as the config string and is not converted to a boolean.
            JSONInput.Add(ji, "landscape", landscape);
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
            return "com.brabenor.platform.Huawei";
        }

        public int GetPlatformType()
        {
            return (int)Platform.Huawei;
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
