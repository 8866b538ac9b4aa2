/// <summary>
/// Names twelve scene-level events, numbered 0 to 11 in order.
/// </summary>
public enum SceneEvent
{
    Account_Start,
    Account_End,
    Lobby_Start,
    Lobby_End,
    Mahjong_Start,
    Mahjong_End,
    ReConnecting,
    Login,
    Pay,
    Request_Config,
    Table_Drag,
    Notice,
}
