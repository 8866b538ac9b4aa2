/*
 * Unity component that bridges the game and the native PlatformPlugin. Each outgoing call first
 * lets the IPlatformInstance fill the request dictionary, then serializes the dictionary and hands
 * it to the plugin. Replies arrive as JSON strings on the On methods, are parsed into Result
 * objects and are forwarded to PlatformProcess. Init must run first: it passes the GameObject's
 * name to the plugin, loads the feature config, and stores the instance and process that every
 * later call uses.
 */
namespace com.brabenor.platform
{
    using com.brabenor.tool;
    using MiniJSON;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class PlatformInterface : MonoBehaviour, ILoginInterface, IPayInterface
    {
        private PlatformProcess platform_process;

        /// <summary>
        /// Set in Init; every outgoing call dereferences it, so calling one before Init throws a
        /// NullReferenceException.
        /// </summary>
        private IPlatformInstance platform_instance;
        /// <summary>
        /// Set only by OnInitOver and never cleared.
        /// </summary>
        private bool is_init;
        /// <summary>
        /// Built by ParseConfig and then passed through GetConfig, whose return value replaces it.
        /// </summary>
        private Dictionary<PlatformFeature, object> config;
        void Start()
        {
        }

        public void Init(PlatformProcess platform_process, IPlatformInstance platform_instance)
        {
            IDictionary dic = new Dictionary<string, object>();
            JSONInput.Add(dic, InputKey.Gameobject, base.gameObject.name);

            // InitPlatform runs before InitApp so the platform can add its fields to the same
            // dictionary that gets serialized.
            platform_instance.InitPlatform(dic);
            this.platform_instance = platform_instance;
            this.platform_process = platform_process;
            PlatformPlugin.InitApp(JSONInput.GetText(dic), platform_instance.GetClassName(), base.gameObject.name);
            TestTool.Log(PlatformProcess.tag_platform, "PlatformPlugin.GetPlatformConfig()=" + PlatformPlugin.GetPlatformConfig());
            // The config is fetched after InitApp; the log line above calls GetPlatformConfig once
            // more just to print it.
            string json = PlatformPlugin.GetPlatformConfig();
            this.config = this.ParseConfig(json);
            this.config = platform_instance.GetConfig(this.config);
        }

        /// <summary>
        /// Null or empty JSON gives an empty map. Otherwise ten flags are read as integers, with 1
        /// meaning true. For example, {"Exit":1,"Quit":0} gives Exit true and Quit false.
        /// </summary>
        private Dictionary<PlatformFeature, object> ParseConfig(string json)
        {
            Dictionary<PlatformFeature, object> dic = new Dictionary<PlatformFeature, object>();
            if (!string.IsNullOrEmpty(json))
            {
                Dictionary<string, object> another_dic = Json.Deserialize(json) as Dictionary<string, object>;
                // The key is looked up by the enum name "AcountType", and the integer is cast with
                // no range check, so 3 becomes Account.
                dic.Add(PlatformFeature.AcountType, (PlatformLoginType) JSONOutput.Get<int>(another_dic, PlatformFeature.AcountType));
                dic.Add(PlatformFeature.BackToExit, JSONOutput.Get<int>(another_dic, PlatformFeature.BackToExit) == 1);
                dic.Add(PlatformFeature.BackToLogout, JSONOutput.Get<int>(another_dic, PlatformFeature.BackToLogout) == 1);
                dic.Add(PlatformFeature.Exit, JSONOutput.Get<int>(another_dic, PlatformFeature.Exit) == 1);
                dic.Add(PlatformFeature.ExitEnable, JSONOutput.Get<int>(another_dic, PlatformFeature.ExitEnable) == 1);
                dic.Add(PlatformFeature.Login_Lock, JSONOutput.Get<int>(another_dic, PlatformFeature.Login_Lock) == 1);
                dic.Add(PlatformFeature.MoreGame, JSONOutput.Get<int>(another_dic, PlatformFeature.MoreGame) == 1);
                dic.Add(PlatformFeature.NickName, JSONOutput.Get<int>(another_dic, PlatformFeature.NickName) == 1);
                dic.Add(PlatformFeature.Pay_Lock, JSONOutput.Get<int>(another_dic, PlatformFeature.Pay_Lock) == 1);
                dic.Add(PlatformFeature.Quit, JSONOutput.Get<int>(another_dic, PlatformFeature.Quit) == 1);
            }
            return dic;
        }

        public bool IsInitOver()
        {
            return is_init;
        }
        /// <summary>
        /// Marks initialization as done when the plugin reports it; IsInitOver returns this flag.
        /// </summary>
        public void OnInitOver(string param)
        {
            TestTool.Log(PlatformProcess.tag_platform, "On GuoPan Init:" + param);
            this.is_init = true;
        }

        /// <summary>
        /// Expects a JSON object with a result field, which Result's constructor reads.
        /// PlatformProcess then pairs the result with the current order.
        /// </summary>
        public void OnPayOver(string param)
        {
            TestTool.Log(PlatformProcess.tag_platform, "OnPayOver:" + param);
            Dictionary<string, object> res_dic = Json.Deserialize(param) as Dictionary<string, object>;
            ResultPay result = new ResultPay(res_dic);
            this.platform_process.OnPayOver(result);
        }

        public void OnHistroyOrder(string str)
        {
        }

        /// <summary>
        /// Quits the application whenever the plugin reports an exit.
        /// </summary>
        public void OnExit(string str)
        {
            Application.Quit();
        }

        /// <summary>
        /// Forwards the parsed dictionary unchanged as an Event callback.
        /// </summary>
        public void OnEvent(string str)
        {
            TestTool.Log(PlatformProcess.tag_platform,"OnEvent:"+str);
            Dictionary<string, object> dic = Json.Deserialize(str) as Dictionary<string, object>;
            this.platform_process.OnEvent(dic);
        }

        /// <summary>
        /// The login JSON becomes a ResultLogin, whose token, sugg_nick and login_type are read
        /// from the dictionary on access.
        /// </summary>
        public void OnLogin(string str)
        {
            Dictionary<string, object> dic = Json.Deserialize(str) as Dictionary<string, object>;
            ResultLogin result = new ResultLogin(dic);
            this.platform_process.OnLogin(result);
        }

        /// <summary>
        /// The payload is ignored; only the fact of the logout is reported.
        /// </summary>
        public void OnLogout(string str)
        {
            this.platform_process.OnThirdLogout();
        }

        public void OnInitNotOverYet(string str)
        {
        }

        /// <summary>
        /// Like the other outgoing calls, this runs the platform hook before the plugin, so any
        /// fields the hook adds appear in the serialized JSON.
        /// </summary>
        public void Logout(IDictionary ji)
        {
            this.platform_instance.Logout(ji);
            PlatformPlugin.Logout(JSONInput.GetText(ji));
        }

        public void Pay(IDictionary ji, Payorder curr_order)
        {
            // The platform instance also receives the order, so it may add order-specific fields
            // before serialization.
            this.platform_instance.Pay(ji, curr_order);
            TestTool.Log(PlatformProcess.tag_platform, "Pay:" + JSONInput.GetText(ji));
            PlatformPlugin.Pay(JSONInput.GetText(ji));
        }

        public void Login(IDictionary ji)
        {
            platform_instance.Login(ji);
            PlatformPlugin.Login(JSONInput.GetText(ji));
        }

        /// <summary>
        /// Returns the plugin's raw reply string; PlatformProcess.Prepare parses it.
        /// </summary>
        public string PayPrepare(IDictionary ji)
        {
            platform_instance.PayPrepare(ji);
            return PlatformPlugin.PayPrepare(JSONInput.GetText(ji));
        }


        public void SetUserData(IDictionary ji)
        {
            this.platform_instance.SetUserData(ji);
            PlatformPlugin.SetUserData(JSONInput.GetText(ji));
        }

        /// <summary>
        /// A null or empty reply gives null rather than an empty dictionary.
        /// </summary>
        public IDictionary GetUserData(IDictionary ji)
        {
            this.platform_instance.GetUserData(ji);
            string userdata = PlatformPlugin.GetUserData(JSONInput.GetText(ji));
            if (string.IsNullOrEmpty(userdata))
            {
                return null;
            }
            return JSONOutput.Parse(userdata);
        }

        public void Exit(IDictionary ji)
        {
            this.platform_instance.Exit(ji);
            PlatformPlugin.Exit(JSONInput.GetText(ji));
        }


        /// <summary>
        /// Looks the flag up in the config built by Init.
        /// </summary>
        public bool HasFeature(PlatformFeature key, bool default_result = false)
        {
            return CollectionTool.GetValue<bool>(this.config, key);
        }

        /// <summary>
        /// PlatformProcess.GetPlatformLoginType turns a None result into YJ.
        /// </summary>
        internal PlatformLoginType GetPlatformLoginType()
        {
            return CollectionTool.GetValue<PlatformLoginType>(this.config, PlatformFeature.AcountType);
        }

        internal void MoreGame(IDictionary ji)
        {
            this.platform_instance.MoreGame(ji);
            PlatformPlugin.MoreGame(JSONInput.GetText(ji));
        }

        internal void Quit(IDictionary ji)
        {
            this.platform_instance.Quit(ji);
            PlatformPlugin.Quit(JSONInput.GetText(ji));
        }

        internal IPlatformInstance GetPlatformInstance()
        {
            return this.platform_instance;
        }

        internal void CallEvent(IDictionary ji)
        {
            this.platform_instance.CallEvent(ji);
            PlatformPlugin.Event(JSONInput.GetText(ji));
        }
    }
}
