namespace com.brabenor.socket
{
    /// <summary>
    /// Turns the bytes of one frame into a message; a null result drops the frame.
    /// </summary>
    public interface ISocketLisenterProcess
    {
        PayloadProtocol Parse(byte[] data);
    }
}
