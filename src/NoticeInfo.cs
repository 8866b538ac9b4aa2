/*
 * Reads three boolean flags from a server dictionary: a new friend request, a new friend notice
 * and a new message.
 */
using System.Collections;

using com.brabenor.tool;

public class NoticeInfo
{
    public bool new_friend_notice;
    public bool new_friend_request;
    public bool new_message_notice;

    public NoticeInfo (IDictionary dic)
    {
        new_friend_request = CollectionTool.GetValue<bool> (dic, "f_remark");
        new_friend_notice = CollectionTool.GetValue<bool> (dic, "f_notice_remark");
        new_message_notice = CollectionTool.GetValue<bool> (dic, "m_remark");
    }
}
