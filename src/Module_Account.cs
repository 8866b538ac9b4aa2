/// <summary>
/// Two enums name account actions and account-scene events; WolfSound listens for
/// AccountSceneEvent.ClickSound.
/// </summary>
public enum AccountEvent
{
    Show_Regist,
    Login,
    Login_Third,
    Login_Device,
    Regist_Verify,
    Regist,
    Forget_Verify,
    Forget_Submit,
    Show_Forget,
}

public enum AccountSceneEvent
{
    ClickSound,
    Agreement,
    SDK_Login,
    Logout,
}
