/// <summary>
/// Holds one friend entry parsed from a caret-separated string. Reset first sets every field to an
/// empty or zero default, and then each field present in the string overwrites its default.
/// </summary>
public class FriendInfo
{
    public string user_id;
    public string headimg;
    public string nickname;
    public bool status;
    public int experence;
    public string channel;

    public FriendInfo ()
    {
        Reset ();
    }

    /// <summary>
    /// 以^号分割的字符。
    /// </summary>
    /// <param name="data">Data.</param>
    public FriendInfo (string data)
    {
        Reset ();
        // Fields are read by position: user ID, status, head image, nickname, experience and
        // channel. For example, "u1^1^img" fills only the first three, and a shorter string leaves
        // the later fields at their Reset values.
        string[] infos = data.Split (new char[] {'^'});
        if (infos.Length > 0)
        {
            user_id = infos[0];
        }
        if (infos.Length > 1)
        {
            status = DataTypeCheck.StringToIntCompare (infos[1], 1);
        }
        if (infos.Length > 2)
        {
            headimg = infos[2];
        }
        if (infos.Length > 3)
        {
            nickname = infos[3];
        }
        if (infos.Length > 4)
        {
            experence = DataTypeCheck.StringToInt (infos[4]);
        }
        if (infos.Length > 5)
        {
            channel = infos[5];
        }
    }

    void Reset ()
    {
        user_id = string.Empty;
        headimg = string.Empty;
        nickname = string.Empty;
        status = false;
        experence = 0;
        channel = string.Empty;
    }
}
