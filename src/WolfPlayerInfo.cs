/*
 * Holds a player's display identity, filled either from a server dictionary or from explicit
 * values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using com.brabenor.tool;
public class WolfPlayerInfo {
    public string avater;
    public string head;
    public string nickname;
    public bool male;
    public string user_id;
    public WolfPlayerInfo(IDictionary dic) {
        this.nickname = CollectionTool.GetValue<string>(dic, "nickname");
        // When "nickname" is null or empty, the "name" key is used before StringTool.FormatName is
        // applied.
        if (string.IsNullOrEmpty(nickname))
        {
            this.nickname = CollectionTool.GetValue<string>(dic, "name");
        }
        this.nickname = StringTool.FormatName(nickname);
        this.head = CollectionTool.GetValue<string>(dic, "head");
        this.avater = CollectionTool.GetValue<string>(dic, "avater");
        // Any sex value other than "2", such as "1", sets male to true.
        this.male = CollectionTool.GetValue<string>(dic, "sex") != "2";
        this.user_id = CollectionTool.GetValue<string>(dic, "user_id");
    }
    /// <summary>
    /// This constructor leaves user_id null and stores the nickname without formatting.
    /// </summary>
    public WolfPlayerInfo(string nickname, bool male, string head, string avater)
    {
        this.nickname = nickname;
        this.male = male;
        this.head = head;
        this.avater = avater;
    }

    public override string ToString()
    {
        return base.ToString() + "  nickname:" + nickname+ "   head:"+head;
    }
}
