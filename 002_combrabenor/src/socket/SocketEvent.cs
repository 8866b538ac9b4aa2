namespace com.brabenor.socket
{
    /// <summary>
    /// What SocketThread reports to its connect listeners. It raises success only as
    /// Connect_Sucess; Connect and Connected, which the match and game servers wait for, are that
    /// same event.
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
        Error,
        HanderShakeError,
        Reconnecting,
        Connect = Connect_Sucess,
        Connected = Connect_Sucess
    }
}
