/*
 * Game-facing entry point for platform login, payment, exit and user data. Init creates a child
 * GameObject that holds a PlatformInterface and initializes it. Every other method builds a
 * request dictionary and routes it through that interface, or falls back to local behaviour when
 * no platform was set up. Replies return through OnLogin, OnPayOver, OnEvent and OnThirdLogout and
 * go to the IPlatformCallback given to Init. A purchase takes two steps, Prepare then Pay, and Pay
 * and YijieCallSDKPay both need the Payorder that Prepare creates.
 */
namespace com.brabenor.platform
{
    using com.brabenor.tool;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class PlatformProcess : MonoBehaviour
    {
        private const string version = "2.0.0";
        public const string tag_platform = "Platform";
        
        /// <summary>
        /// Null when Init received no platform instance; most methods then take a fallback path.
        /// </summary>
        private PlatformInterface platform_interface;
        /// <summary>
        /// The current purchase; each Prepare replaces it, and Pay, YijieCallSDKPay and OnPayOver
        /// read it.
        /// </summary>
        private Payorder curr_order;
        /// <summary>
        /// Set by Init and dereferenced by every reply handler.
        /// </summary>
        private IPlatformCallback callback;
        void Awake()
        {
        }

        public static string GetVersion()
        {
            return version;
        }

        /// <summary>
        /// The callback is stored even when platform_instance is null, so the local test pay path
        /// can still report results. In that case the method returns null and no plugin is
        /// initialized.
        /// </summary>
        public PlatformInterface Init(IPlatformCallback callback, IPlatformInstance platform_instance)
        {
            this.callback = callback;
            TestTool.Log(tag_platform, "PlatformInterface Init:"+platform_instance);
            if (platform_instance != null)
            {
                // Random.Range with integers excludes its upper bound, so the suffix falls between
                // 10000 and 88887; PlatformInterface.Init passes this name to the plugin.
                this.platform_interface = this.AddPlatform<PlatformInterface>("Platforms" + UnityEngine.Random.Range(10000, 88888));
                this.platform_interface.Init(this, platform_instance);
                return this.platform_interface;

            }
            return null;
        }

        /// <summary>
        /// The new GameObject is parented under this one, so it is destroyed along with it.
        /// </summary>
        private T AddPlatform<T>(string name) where T : PlatformInterface
        {
            GameObject obj = new GameObject(name);
            T t = obj.AddComponent<T>();
            obj.transform.parent = base.transform;
            return t;
        }

        public IPlatformInstance GetPlatformInstance()
        {
            if (platform_interface != null)
            {
                return platform_interface.GetPlatformInstance();
            }
            return null;
        }


        /// <summary>
        /// Sends the product to the plugin's pay-prepare and keeps the reply in a new current
        /// Payorder. Without a platform, the reply is a stub with Pay_Str "test" and an empty
        /// Pay_EX.
        /// </summary>
        public IDictionary Prepare(string user_id, string item_id, string item_subject, string item_body, float item_price ,int p2, int platform = -1)
        {
            TestTool.Log(tag_platform, "Prepare:" + user_id + "   ");
            PlatformInterface platform_interface = this.platform_interface;

            IDictionary dic;
            if (platform_interface != null)
            {
                IDictionary ji = new Dictionary<string, object>();
                JSONInput.Add(ji, InputKey.Platform, platform);

                JSONInput.Add(ji, InputKey.Product_Name, item_subject);
                // The subject is sent as both the name and the description.
                JSONInput.Add(ji, InputKey.Product_Description, item_subject);
                JSONInput.Add(ji, InputKey.Product_ID, item_id);
                // The price is sent in hundredths, rounded to the nearest unit: 12.34f times 100
                // is just under 1234, adding 0.5 gives about 1234.5, and flooring gives 1234.
                JSONInput.Add(ji, InputKey.Product_Price, Mathf.FloorToInt((item_price * 100) + 0.5f));

                JSONInput.Add(ji, InputKey.Pay_Type, p2);
                string json = this.platform_interface.PayPrepare(ji);
                dic = JSONOutput.Parse(json);
            }
            else
            {
                dic = new Dictionary<string, object>();
                JSONInput.Add(dic, OutputKey.Pay_Str, "test");
                JSONInput.Add(dic, OutputKey.Pay_EX, "");
            }
            // The subject fills both subject and body, and the order keeps the whole reply for
            // GetPaystr and GetPayEX.
            curr_order = new Payorder(user_id, item_id, p2, item_subject, item_subject, item_price, dic);
            return dic;

        }

        /// <summary>
        /// Requires a prior Prepare, because curr_order is dereferenced at once.
        /// </summary>
        public void Pay(string order_id, string extra_param,int playform = -1)
        {
            TestTool.Log(tag_platform, "Third Pay:" + order_id + "   " + extra_param);
            curr_order.SetOrder(order_id);
            IDictionary dic = new Dictionary<string, object>();
            JSONInput.Add(dic, InputKey.Order_ID, order_id);
            // Here the price is truncated toward zero after multiplying by 100; for example, 6.5
            // gives 650.
            int prices = (int)(curr_order.item_price * 100);
            JSONInput.Add(dic, InputKey.Product_Price, prices);

            JSONInput.Add(dic, InputKey.Product_ID, curr_order.item_id);
            JSONInput.Add(dic, InputKey.Product_Name, curr_order.item_subject);
            JSONInput.Add(dic, InputKey.Product_Description, curr_order.item_subject);

            JSONInput.Add(dic, InputKey.Pay_Type, curr_order.pay_type2);
            // A null extra_param is sent as an empty string.
            JSONInput.Add(dic, InputKey.Order_EX, string.IsNullOrEmpty(extra_param) ? "" : extra_param);

            // Without a platform, the payment succeeds at once: result 1 is RES_CODE_NO_ERROR, and
            // it is reported through OnPayOver before this method returns.
            if (this.platform_interface != null)
            {
                this.platform_interface.Pay(dic, this.curr_order);
            }
            else
            {
                Dictionary<string, object> res_dic = new Dictionary<string, object>();
                res_dic["result"] = 1;
                ResultPay res = new ResultPay(res_dic);
                OnPayOver(res);
            }
        }

        /// <summary>
        /// Skips the plugin and passes the price in hundredths, the item id and the subject to the
        /// caller's function; the order id is only stored on the order.
        /// </summary>
        public void YijieCallSDKPay(string order_id, string extra_param, Action<int,string,string> yijiepay_fun)
        {
            TestTool.Log(tag_platform, "Third Pay:" + order_id + "   " + extra_param);
            curr_order.SetOrder(order_id);

            int prices = (int)(curr_order.item_price * 100);
            yijiepay_fun(prices, curr_order.item_id, curr_order.item_subject);
        }

        private void ProcessOver()
        {
            curr_order = null;
        }

        /// <summary>
        /// The callback receives the current order under "order" and the result under "res".
        /// </summary>
        public void OnPayOver(ResultPay result)
        {
            Dictionary<string, object> res = new Dictionary<string, object>();
            res.Add("order", this.curr_order);
            res.Add("res", result);

            this.callback.OnPlatformCallback(PlatformEvent.Pay, res);
        }

        public Payorder GetPayOrder()
        {
            return this.curr_order;
        }

        void OnDestroy()
        {
        }

        public void ShowMoreGame()
        {
            IDictionary dic = new Dictionary<string, object>();
            if (platform_interface != null)
            {
                platform_interface.MoreGame(dic);
            }
        }

        /// <summary>
        /// Returns true only when the platform handled the exit; false means nothing was done.
        /// </summary>
        public bool Exit()
        {
            IDictionary dic = new Dictionary<string, object>();
            if ((platform_interface != null) && platform_interface.HasFeature(PlatformFeature.Exit, false))
            {
                platform_interface.Exit(dic);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Without a platform that has the Quit feature, the app quits directly.
        /// </summary>
        public void Quit()
        {
            IDictionary dic = new Dictionary<string, object>();
            if ((platform_interface != null) && platform_interface.HasFeature(PlatformFeature.Quit, false))
            {
                this.platform_interface.Quit(dic);
            }
            else
            {
                Application.Quit();
            }
        }

        public bool IsMoreGameEnable()
        {
            if ((platform_interface != null) && platform_interface.HasFeature(PlatformFeature.MoreGame, false))
            {
                return true;
            }
            return false;
        }

        public bool IsExitEnable()
        {
            if ((platform_interface != null) && platform_interface.HasFeature(PlatformFeature.ExitEnable, false))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// YJ is the fallback both when there is no platform and when the type is None.
        /// </summary>
        public PlatformLoginType GetPlatformLoginType()
        {
            if (platform_interface != null)
            {
                PlatformLoginType type = platform_interface.GetPlatformLoginType();
                if (type != PlatformLoginType.None)
                {
                    return type;
                }
            }
            return PlatformLoginType.YJ;
        }

        public void OnEvent(Dictionary<string, object> dic)
        {
            this.callback.OnPlatformCallback(PlatformEvent.Event, dic);
        }

        /// <summary>
        /// Login_Type 0 is the default; SwitchAccount sends 10 through the same
        /// PlatformInterface.Login call.
        /// </summary>
        public void Login(int platform = -1, int login_type = 0)
        {  
            IDictionary dic = new Dictionary<string, object>();
            JSONInput.Add(dic,InputKey.Platform, platform);
            JSONInput.Add(dic, InputKey.Login_Type, login_type);
           
            if (platform_interface != null)
            {
                this.platform_interface.Login(dic);
            }
        }

        /// <summary>
        /// The request reaches the plugin only when BackToLogout is set; otherwise nothing happens
        /// and no callback follows.
        /// </summary>
        public void Logout(int platform = -1)
        {
            IDictionary dic = new Dictionary<string, object>();
            JSONInput.Add(dic, InputKey.Platform, platform);

            if ((platform_interface != null) && platform_interface.HasFeature(PlatformFeature.BackToLogout, false))
            {
                this.platform_interface.Logout(dic);
            }
        }

        public void SwitchAccount(int platform = -1)
        {
            IDictionary dic = new Dictionary<string, object>();
            JSONInput.Add(dic, InputKey.Platform, platform);
            // Same path as Login, with Login_Type fixed at 10.
            JSONInput.Add(dic, InputKey.Login_Type, 10);

            if (platform_interface != null)
            {
                this.platform_interface.Login(dic);
            }
        }

        public void OnLogin(ResultLogin res)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("res", res);
            this.callback.OnPlatformCallback(PlatformEvent.Login, dic);
        }

        /// <summary>
        /// Returns true when there is no platform.
        /// </summary>
        public bool IsInitOver()
        {
            if (platform_interface != null)
            { 
                return platform_interface.IsInitOver();
            }
            return true;
        }

        /// <summary>
        /// The Logout callback receives null instead of a dictionary, so handlers must not
        /// dereference it.
        /// </summary>
        public void OnThirdLogout()
        {
            this.callback.OnPlatformCallback(PlatformEvent.Logout, null);
        }


        /// <summary>
        /// Requires a platform, because platform_interface is used without a null check. Platform
        /// overwrites any value already in the caller's dictionary.
        /// </summary>
        public void Event(IDictionary ji,int platform = -1)
        {
            JSONInput.Add(ji, InputKey.Platform, platform);
            this.platform_interface.CallEvent(ji);
        }

        /// <summary>
        /// Like Event, this has no null check on platform_interface.
        /// </summary>
        public bool HasFlag(PlatformFeature key ,bool defalut_result)
        {
            return this.platform_interface.HasFeature(key, defalut_result);
        }

        /// <summary>
        /// Reads the BackToExit flag and returns true when there is no platform.
        /// </summary>
        public bool IsBackToLogin()
        {
            if (platform_interface != null)
            {
                return platform_interface.HasFeature(PlatformFeature.BackToExit,false);
            }
            return true;
        }

        public bool IsLockOnPay()
        {
            PlatformInterface platform_interface = this.platform_interface;
            if ((platform_interface != null) && platform_interface.HasFeature(PlatformFeature.Pay_Lock, false))
            {
                return true;
            }
            return false;
        }

        public bool HasFlag(PlatformFeature key)
        {
            return (platform_interface != null) && platform_interface.HasFeature(key, false);
        }

        /// <summary>
        /// Writes Platform into the caller's dictionary. Returns null without a platform or when
        /// the plugin returns nothing.
        /// </summary>
        public IDictionary GetUserData(IDictionary ji, int platform = -1)
        {
            JSONInput.Add(ji, InputKey.Platform, platform);
            if (platform_interface != null)
            {
                return platform_interface.GetUserData(ji);
            }
            return null;
        }

        public void SetUserData(IDictionary ji, int platform = -1)
        {
            JSONInput.Add(ji, InputKey.Platform, platform);
            if (platform_interface != null)
            {
                platform_interface.SetUserData(ji);
            }
        }
    }
}
