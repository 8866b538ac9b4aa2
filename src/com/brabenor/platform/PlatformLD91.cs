/*
 * Fills the shared request dictionary with settings read from PlatformFactory.config so the LD91
 * channel can start, and accepts every other interface call without acting on it. InitPlatform is
 * the only method with an effect: it copies five config values into ji under fixed keys, then
 * nests an Applestore entry built partly from ji itself. Because of that, ji must already hold
 * Platform_Check before InitPlatform is called. GetConfig hands back the feature map unchanged.
 */
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;

namespace com.brabenor.platform
{
    public class PlatformLD91 : IPlatformInstance
    {
        public void InitPlatform(IDictionary ji)
        {
            PlatformConfig config = PlatformFactory.config;
            // The same literal serves as both the config key and the output key, so the channel id
            // lands in ji under "Channelid".
            string help = "Channelid";
            string AppID = config.GetValue("AppID");
            // Config names and output keys differ here: Game_Secret is written as
            // Ios_Client_Secret, and AppKey below is written as Ios_Client_ID.
            string AppSecret = config.GetValue("Game_Secret");
            string AppKey = config.GetValue("AppKey");
            string Pay_Notify = config.GetValue("LD91_Pay_Notify");
            string ChannelID = config.GetValue(help);
            JSONInput.Add(ji, InputKey.Ios_Appid, AppID);
            JSONInput.Add(ji, InputKey.Ios_Client_Secret, AppSecret);
            JSONInput.Add(ji, InputKey.Ios_Client_ID, AppKey);
            JSONInput.Add(ji, InputKey.Push_SERVER, Pay_Notify);
            JSONInput.Add(ji, help, ChannelID);
            IDictionary dictionary = new Dictionary<string, object>();
            // The nested app id is fixed at 0 here rather than read from config.
            JSONInput.Add(dictionary, InputKey.Ios_Appid, 0);
            JSONInput.Add(dictionary, InputKey.Platform_Check, JSONOutput.Get<string>(ji, InputKey.Platform_Check));
            JSONInput.Add(ji, "Applestore", JSONInput.GetText(dictionary));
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
            string className = "com.brabenor.platform.LD91";
            return className;
        }

        /// <summary>
        /// The ordinal of Platform.LD91 (44), so inserting or reordering enum members changes it.
        /// </summary>
        public int GetPlatformType()
        {
            return (int)Platform.LD91;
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
