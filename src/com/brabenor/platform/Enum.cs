/*
 * Declares the names and codes shared by the platform bridge: keys for the requests the game
 * sends, keys for the replies it reads, the event kinds passed to the callback, the feature flags
 * read from the platform config, and the login and pay type codes. Member names matter as much as
 * values, because keys become JSON field names through ToString.
 */
namespace com.brabenor.platform
{
    /// <summary>
    /// Each name becomes a JSON field name through JSONInput.Add's ToString call, so renaming a
    /// member changes what the native side receives.
    /// </summary>
    public enum InputKey
    {
        Gameobject,
        App_ID,
        App_Key,
        App_Name,
        App_Ex,
        Login_Type,
        Login_Notify,
        Order_ID,
        Order_EX,
        Pay_Type,
        Pay_Notify,
        Product_ID,
        Product_Price,
        Product_Name,
        Product_Description,
        User_ID,
        User_Name,
        User_EX,
        User_Agent_ID,
        Share_Enable,
        Share_Self,
        Event_ID,
        Event_Type,
        Event_EX,
        Server_ID,
        User_Config,
        Release,
        Platform_Configs,
        Platform,
        Appid,
        AppKey,
        AppEx,
        AppName,
        PlatformId,
        PlatformCode,
        Params1,
        Params2,
        Payurl_Weixin,
        PayIcc,
        OrderNo,
        RoleID,
        TelPay,
        Game,
        Platform_Check,
        MultiplePlatforms,
        Ios_Appid,
        Ios_Client_Secret,
        Ios_Client_ID,
        Push_SERVER,
        AS_UserName,
        UnityObject,
        OPERATE
    }

    /// <summary>
    /// Members are looked up by name in parsed replies through JSONOutput.Get, so a name must match
    /// the reply's field exactly; Pay_Type and pay_type are distinct keys.
    /// </summary>
    public enum OutputKey
    {
        MusicEnable,
        Pay_Str,
        Pay_EX,
        Pay_Config,
        Event_ID,
        Event_Type,
        Event_EX,
        Pay_Type,
        // The number is also the type code of the link messages UrlRecieve accepts.
        UrlType,
        pay_type
    }

    /// <summary>
    /// Tells IPlatformCallback which kind of result the accompanying dictionary carries.
    /// </summary>
    public enum PlatformEvent
    {
        Login,
        Logout,
        Pay,
        Event,
        ChangeAccount
    }
    /// <summary>
    /// Keys of the parsed platform config. ParseConfig also uses these names to read the JSON, and
    /// it fills only ten of them; GetConfig may add others.
    /// </summary>
    public enum PlatformFeature
    {
        AcountType,
        NickName,
        MoreGame,
        BackToExit,
        BackToLogout,
        Exit,
        ExitEnable,
        Quit,
        Login_Lock,
        Pay_Lock,
        LoginType,
        PayByPlatform,
        LandScape,
        UserData,
        Records,
        Facebook,
        PayPrepare,
        Share,
        ShowWaitingWhenPayBegin
    }

    public enum PlatformLoginType
    {
        /// <summary>
        /// Values count up from 0, and the config's AcountType integer is cast straight to this
        /// type, so inserting a member shifts every later code.
        /// PlatformProcess.GetPlatformLoginType replaces None (0) with YJ.
        /// </summary>
        None,
        Direct,
        Account_Single,
        Account,
        MSDK,
        YJ,
        YJSingle,
        YJ_EX,
        NoThird,
        WeiXin,
        WeiXin_MobileAccount,
        Activate,
        MobileAccount,
        // The third-party view's names: WeiXin shows its QQ and WeChat buttons, the others its
        // one login button.
        THIRD = WeiXin,
        ACCOUNT = MobileAccount
    }

    /// <summary>
    /// Third-party account chosen on the login view, sent as the login type.
    /// </summary>
    public enum ThirdPlatform
    {
        NULL,
        QQ,
        WEIXIN
    }

    public enum PlatformPayType
    {
        PAY_DIRECT,
        PAY_YJ,
        PAY_IPAY,
        PAY_VIVO,

    }
}
