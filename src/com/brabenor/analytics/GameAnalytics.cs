/*
 * Static analytics facade grouped into login, payment, coin bonus, custom-event and level reports,
 * plus item-use and exit reports. The reporting methods have empty bodies, so each call returns at
 * once with its arguments unused. OnRqeuestOver decodes a byte payload as UTF-8 and builds a
 * Config from that text with Config.CreateConfigWithText.
 */
using System.Collections.Generic;
using System.Text;
using com.brabenor.tool;
using com.brabenor.platform;
namespace com.brabenor.analytics
{
    public static class GameAnalytics
    {
        public static void Start(StreamAssetsLoader loader)
        {

        }

        private static void OnRqeuestOver(byte[] data)
        {
            string json = Encoding.UTF8.GetString(data);
            Config config=Config.CreateConfigWithText(json);
        }

        #region 1.用户登录退出
        /// <summary>
        /// 在每次登录时调用。
        /// </summary>
        /// <param name="user_id"></param>
        public static void SignIn(string user_id) { }
        /// <summary>
        /// Pairs with SignIn to mark the end of a user session.
        /// </summary>
        public static void SignOff() { }
        #endregion

        #region 2.用户付费
        /// <summary>
        /// 游戏付费时调用。
        /// </summary>
        /// <param name="order_id">订单号</param>
        /// <param name="cash">现金</param>
        /// <param name="type">支付平台</param>
        /// <param name="type2">充值类型 0游戏 1游戏代充 2游戏点卡(充值卡)</param>
        /// <param name="coin">游戏币</param>
        public static void PayStart(string order_id, float cash, Platform type, int type2, int coin) { }
        /// <summary>
        /// This has the same parameters as PayStart; type2 uses the codes listed there.
        /// </summary>
        public static void Pay(string order_id, float cash, Platform type, int type2, int coin) { }
        #endregion

        #region 3.用户增送游戏币
        /// <summary>
        /// Names the source of a coin grant passed to Bouns.
        /// </summary>
        public enum BounsType { FirstPay, Mail, Activty, Pay, Miracle, Knapsack };

        public static void Bouns(int coin, BounsType b) { }
        #endregion

        #region 4.自定义事件统计
        /// <summary>
        /// 自定义事件的统计
        /// </summary>
        /// <param name="evt_id">自定义事件ID</param>
        /// <param name="label">事件对象描述</param>
        public static void EventBegin(string evt_id, string label) { }
        /// <summary>
        /// LevelStart and LevelEnd take the same level string, as AnalyticsReciver does with
        /// "Game".
        /// </summary>
        public static void LevelStart(string level) { }
        public static void LevelEnd(string level) { }
        public static void EventEnd(string evt_id, string label) { }
        /// <summary>
        /// count is a separate integer passed alongside the key/value detail dictionary.
        /// </summary>
        public static void Event(string evt_id, Dictionary<string, string> dic, int count) { }

        #endregion

        internal static void Use(CostType type, int amount, int price) { }

        /// <summary>
        /// This is the typed category for the first Use overload; the other overload takes the
        /// category as a free-form string.
        /// </summary>
        public enum CostType { Turret, Skill, Miracle, Knapsack }

        internal static void Use(string type, int amount, int price) { }

        internal static void Exit() { }

        internal static void RegiestIn(string account) { }
    }
}
