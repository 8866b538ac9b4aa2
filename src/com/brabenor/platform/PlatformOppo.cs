/*
 * Implements IPlatformInstance. During InitPlatform it turns five settings from the shared
 * PlatformFactory.config into four entries in ji. Two settings are merged into one comma-separated
 * AppEx value. The rest map one to one onto InputKey slots. All other methods are empty.
 */
using System.Collections.Generic;
using System.Collections;

namespace com.brabenor.platform
{
    class PlatformOppo : IPlatformInstance
	{
        public void InitPlatform(IDictionary ji)
        {
            PlatformConfig pc = PlatformFactory.config;
            string appid = pc.GetValue("Oppo_App_ID");
            string key = pc.GetValue("Oppo_App_Key");
            string serect = pc.GetValue("Oppo_App_Serect");
            string notify = pc.GetValue("Oppo_Pay_Notify");
            string landscape = pc.GetValue("Oppo_Landscape");
            JSONInput.Add(ji, InputKey.PlatformId, appid);
            JSONInput.Add(ji, InputKey.AppKey, key);
            // The merge is plain string concatenation. For example, serect "s1" and landscape "1"
            // give "s1,1". A null part counts as empty, so a missing landscape gives "s1,".
            string Params = serect + "," + landscape;
            JSONInput.Add(ji,InputKey.AppEx,Params);
            // The pay notify URL goes into Params1, after AppEx has been written.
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
            return "com.brabenor.platform.Oppo";
        }

        public int GetPlatformType()
        {
            return (int)Platform.Oppo;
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
