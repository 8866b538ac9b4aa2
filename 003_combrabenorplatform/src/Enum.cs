namespace com.brabenor.platform
{
    /// <summary>
    /// Member names are the literal JSON keys sent to the plugin, so renaming one breaks that
    /// protocol.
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
        Platform
    }

    /// <summary>
    /// Keys read back from plugin replies, again by member name.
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
    }

    public enum PlatformEvent
    {
        Login,
        Logout,
        Pay,
        Event
    }
    /// <summary>
    /// Names match the keys read from the plugin's config JSON.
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
        Pay_Lock
    }

    /// <summary>
    /// Order matters: the config's int value is cast straight to this enum, and 0 means None.
    /// </summary>
    public enum PlatformLoginType
    {
        None,
        Direct,
        Account_Single,
        Account,
        MSDK,
        YJ,
        YJSingle,
        YJ_EX
    }

    public enum PlatformPayType
    {
        PAY_DIRECT,
        PAY_YJ,
        PAY_IPAY,
        PAY_VIVO,

    }
}
