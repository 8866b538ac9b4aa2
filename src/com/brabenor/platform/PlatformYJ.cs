/*
 * Copies four payment settings from PlatformFactory.config into the request dictionary under new
 * key names, and otherwise accepts every interface call without acting on it. Only InitPlatform
 * writes anything, and GetConfig returns its argument as is.
 */
namespace com.brabenor.platform
{
    using com.brabenor.platform;
    using System.Collections;
    using System.Runtime.CompilerServices;

    internal class PlatformYJ : IPlatformInstance
    {
        public void InitPlatform(IDictionary ji)
        {
            PlatformConfig config = PlatformFactory.config;
            string partner = config.GetValue("ali_partner");
            string seller = config.GetValue("ali_seller");
            string url_server = config.GetValue("ali_url_server");
            string weixin_id = config.GetValue("Weixin_App_ID");
            // The config keys and the keys written to ji are spelled differently, so renaming
            // either side breaks the link between them.
            JSONInput.Add(ji, "Ali_Partner", partner);
            JSONInput.Add(ji, "Ali_Seller", seller);
            // The server URL goes under the shared Push_SERVER key rather than a prefixed one, so
            // anything reading Push_SERVER gets this value.
            JSONInput.Add(ji, InputKey.Push_SERVER, url_server);
            JSONInput.Add(ji, "Weixin_ID", weixin_id);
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
            // The returned name is not this type's own full name, PlatformYJ.
            return "com.brabenor.platform.YJPay";
        }

        public int GetPlatformType()
        {
            return (int)Platform.YJ;
        }

        public System.Collections.Generic.Dictionary<PlatformFeature, object> GetConfig(System.Collections.Generic.Dictionary<PlatformFeature, object> config)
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
