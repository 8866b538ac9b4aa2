namespace com.brabenor.socket
{
    /// <summary>
    /// One parsed server message. SocketListener routes it by GetCMD; a negative command is
    /// dropped.
    /// </summary>
    public abstract class PayloadProtocol
    {
        public abstract int GetCMD();

        public abstract T GetPayload<T>();
    }
}
