/*
 * Models a friend notification, either with random test values or read from a server dictionary.
 * Test returns nine generated entries.
 */
using System.Collections;

using com.brabenor.tool;

using UnityEngine;

public class FriendNotify
{
    public enum State
    {
        Readed = 1,
        Unreaded = 0,
    };

    public string headimg;
    public string nickname;
    public string notice_id;
    public string content;
    public State state;
  
    public FriendNotify ()
    {
        nickname = "erererer";
        // Random.Range excludes its maximum, so the ID is between 0 and 99999, and the nickname
        // becomes "nick" followed by that number.
        notice_id = UnityEngine.Random.Range (0, 100000).ToString ();
        nickname = "nick" + notice_id;
    }

    public FriendNotify (IDictionary dic)
    {
        notice_id = CollectionTool.GetValue<int> (dic, "notice_id").ToString ();
        nickname = CollectionTool.GetValue<string> (dic, "nickname");
        headimg = CollectionTool.GetValue<string> (dic, "headimg");
        content = CollectionTool.GetValue<string> (dic, "content");
        // The int is cast straight to State: 1 is Readed and 0 is Unreaded, and any other value
        // gives an unnamed enum value.
        state = (State)CollectionTool.GetValue<int> (dic, "state");
    }

    internal static FriendNotify[] Test ()
    {
        FriendNotify[] notifys = new FriendNotify[9];
        for (int i = 0; i < notifys.Length; i ++)
        {
            notifys[i] = new FriendNotify ();
        }
        return notifys;
    }
}
