/*
 * Implements IPlatformInstance with two active steps that write into ji. InitPlatform reads six
 * settings from the shared PlatformFactory.config, packs three of them into one comma-joined AppEx
 * value and sets PlatformCode to "0". Pay adds the order's user_id as OrderNo and writes
 * PlatformCode as "0" again, so both steps touch that slot.
 */
using System.Collections.Generic;
using System.Collections;

namespace com.brabenor.platform
{
    class PlatformXunlei : IPlatformInstance
	{
        public void InitPlatform(IDictionary ji)
        {
            PlatformConfig pc = PlatformFactory.config;
            string gameId = pc.GetValue("Xunlei_Game_ID");
            string gamename = pc.GetValue("Xunlei_Game_Name");
            string key = pc.GetValue("Xunlei_App_Key");
            string rate = pc.GetValue("Xunlei_Exchange_Rate");
            string unit = pc.GetValue("Xunlei_Exchange_Unit");
            string channel = pc.GetValue("Xunlei_Channel");
            // The game ID fills PlatformId as a string, and the game name goes under AppName.
            JSONInput.Add(ji, InputKey.PlatformId, gameId);
            JSONInput.Add(ji, InputKey.AppKey, key);
            JSONInput.Add(ji, InputKey.AppName, gamename);
            // rate, unit and channel are joined in that order. For example, "10", "coin" and "c1"
            // give "10,coin,c1". A null part becomes empty, as in "10,,c1".
            JSONInput.Add(ji, InputKey.AppEx, rate + "," + unit + "," + channel);
            // PlatformCode is the string "0" here, not an integer.
            JSONInput.Add(ji, InputKey.PlatformCode, "0");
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
            // OrderNo comes from order.user_id via ToString, so a null order throws before either
            // Pay entry is added.
            JSONInput.Add(ji, InputKey.OrderNo, order.user_id.ToString());
            JSONInput.Add(ji, InputKey.PlatformCode, "0");
        }

        public string GetClassName()
        {
            return "com.brabenor.platform.Xunlei";
        }

        public int GetPlatformType()
        {
            return (int)Platform.Xunlei;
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
