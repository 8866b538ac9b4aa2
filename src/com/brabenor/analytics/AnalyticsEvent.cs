/*
 * Names four analytics events: Login, Pay, Game_Start and Game_End.
 */
namespace com.brabenor.analytics
{
    public enum AnalyticsEvent
    {
        Login,
        Pay,
        Game_Start,
        Game_End,
    }
}
