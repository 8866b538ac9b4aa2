namespace com.brabenor.socket
{
    /// <summary>
    /// What SocketThread reports to its connect listeners. It raises success only as
    /// Connect_Sucess; Connect and Connected, which the match and game servers wait for, are that
    /// same event. A link that drops is Connect_Interupt, which the game server waits for as Error.
    /// </summary>
    public enum SocketEvent
    {
        None,
        Connect_Sucess,
        Connect_Interupt,
        Connect_Fail,
        Connect_Timeout,
        Disconnect,
        Ping_Interupt,
        HanderShakeError,
        Reconnecting,
        Connect = Connect_Sucess,
        Connected = Connect_Sucess,
        Error = Connect_Interupt
    }
}
