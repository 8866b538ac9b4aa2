/// <summary>
/// Names shared events; WolfSound subscribes to OptionChange to reapply volumes and to ClickSound
/// to play a click.
/// </summary>
public enum ShareEvent
{
    URL,
    Log,
    Connecting,
    Loading,
    Hint,
    MessageBox,
    SelectBox,
    Roll,
    RollVisable,
    OptionChange,
    ClickSound,
    Enter_Chat_Chanel,
    Leave_Chat_Chanel,
    Webview,
    Pause,
    Resume,
    Clear,
    BroadcastReq,
    BroadcastResp,
    Nettype_Change,
    Voice,
    Album,
    OnDestory,
    Pay_State,
}
