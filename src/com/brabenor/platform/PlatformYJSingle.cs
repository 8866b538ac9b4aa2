/*
 * Implements IPlatformInstance. During InitPlatform it copies four settings from the shared
 * PlatformFactory.config into the caller's dictionary input. Three go in through IDictionary.Add
 * directly, with literal keys. One goes through JSONInput.Add under InputKey.Params1. All other
 * methods are empty.
 */
using System.Collections.Generic;
using System.Collections;

namespace com.brabenor.platform
{
    class PlatformYJSingle:IPlatformInstance
	{
        public void InitPlatform(IDictionary input)
        {
            PlatformConfig pc = PlatformFactory.config;
            string parter = pc.GetValue("ali_partner");
            string seller = pc.GetValue("ali_seller");
            string serverurl = pc.GetValue("ali_url_server");
            string wxappid = pc.GetValue("Weixin_App_ID");
            // input.Add is the IDictionary method itself. Under that interface's contract, a key
            // that is already present throws ArgumentException, for example if InitPlatform runs
            // twice on the same dictionary.
            input.Add("Ali_Partner", parter);
            input.Add("Ali_Seller", seller);
            // The server URL takes the Params1 slot through JSONInput, unlike the entries around
            // it.
            JSONInput.Add(input, InputKey.Params1, serverurl);
            input.Add("Weixin_ID", wxappid);
        }

        public void Login(IDictionary input)
        {
        }
        public void Logout(IDictionary json)
        {
        }
        public void MoreGame(IDictionary json)
        {
        }
        public void Pay(IDictionary json,Payorder order)
        {
        }

        public string GetClassName()
        {
            // The returned name ends in YJPaySingle, not in the C# class name.
            return "com.brabenor.platform.YJPaySingle";
        }

        public int GetPlatformType()
        {
            return (int)Platform.YJSingle;
        }

        public Dictionary<PlatformFeature,object> GetConfig(Dictionary<PlatformFeature,object> config)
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
