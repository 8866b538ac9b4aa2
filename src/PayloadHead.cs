/// <summary>
/// The binary frame header ProtocolEx reads and writes: the message size, the user and game ids
/// and the command.
/// </summary>
public class PayloadHead
{
    public int size_msg;
    public int userid;
    public ushort gameid;
    public ushort cmd;

    public PayloadHead(int size_msg, ushort user_id, ushort game_id)
    {
        this.size_msg = size_msg;
        this.userid = user_id;
        this.gameid = game_id;
    }
}
