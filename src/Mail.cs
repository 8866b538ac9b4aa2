/*
 * Maps a server mail dictionary onto typed fields, casting the integer codes for type and state to
 * their enums. An attachment string, if present, is split into parts.
 */
using System.Collections;

using com.brabenor.tool;

public class Mail
{
    public enum State
    {
        Readed = 1,
        Unread = 0,
    }

    public enum Type
    {
        Message = 0,
        Gift = 1,
    }

    public string id;
    public string title;
    public Type type;
    public string content;
    public string send_at;
    public string sender;
    public State state;
    /// <summary>
    /// 如果是赠送道具类邮件，有此字段。
    /// </summary>
    public string[] att;

    public Mail (IDictionary dic)
    {
        // The ID arrives as an int and is stored as a string.
        id = CollectionTool.GetValue<int> (dic, "id").ToString ();
        title = CollectionTool.GetValue<string> (dic, "title");
        send_at = CollectionTool.GetValue<string> (dic, "send_at");
        sender = CollectionTool.GetValue<string> (dic, "sender");
        content = CollectionTool.GetValue<string> (dic, "content");
        // Integer codes are cast straight to the enums, for example type 1 becomes Gift and state
        // 0 becomes Unread. Any other values become unnamed enum values.
        type = (Type)CollectionTool.GetValue<int> (dic, "type");
        state = (State)CollectionTool.GetValue<int> (dic, "state");
        string att_str = CollectionTool.GetValue<string> (dic, "att");
        // When "att" is missing or empty, att stays null. "a&b" becomes the two entries "a" and
        // "b".
        if (!string.IsNullOrEmpty (att_str))
        {
            att = att_str.Split ('&');
        }
    }
}
