/*
 * Static bridge from game events to analytics. Init starts GameAnalytics with the streaming-assets
 * loader and subscribes four handlers on event_analytics. Each handler unpacks its objs array and
 * forwards it to the matching GameAnalytics call. Game start and game end are both reported with
 * the level name "Game".
 */
using com.brabenor.platform;
using com.brabenor.tool;
namespace com.brabenor.analytics
{
    public static class AnalyticsReciver
    {
        /// <summary>
        /// The manager exists as soon as the class is first used, but handlers are attached only
        /// when Init runs.
        /// </summary>
        public static EventManager<AnalyticsEvent> event_analytics = new EventManager<AnalyticsEvent>();
        public static void Init(StreamAssetsLoader loader)
        {
            GameAnalytics.Start(loader);  
            event_analytics.RegistEvent(AnalyticsEvent.Login, OnLogin);
            event_analytics.RegistEvent(AnalyticsEvent.Pay,OnPay);
            event_analytics.RegistEvent(AnalyticsEvent.Game_Start, OnGameStart);
            event_analytics.RegistEvent(AnalyticsEvent.Game_End, OnGameEnd);
        }

        private static void OnGameEnd(object[] objs)
        {
            GameAnalytics.LevelEnd("Game");
        }

        private static void OnGameStart(object[] objs)
        {
            GameAnalytics.LevelStart("Game");
        }

        private static void OnPay(object[] objs)
        {
            string order_id=(string)objs[0];
            // The casts need exact boxed types: cash must be a float and coin an int, so a boxed
            // double or long throws InvalidCastException.
            float cash=(float)objs[1];
            int coin=(int)objs[2];
            // The payment platform is fixed to UnityPay and the recharge type to 0.
            GameAnalytics.Pay(order_id, cash,Platform.UnityPay, 0, coin);
        }

        private static void OnLogin(object[] objs)
        {
            string user_id=(string)objs[0];
            GameAnalytics.SignIn(user_id);
        }
    }
}
