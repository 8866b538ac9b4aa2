/*
 * Holds a friend-matching profile. It is built from explicit values or from a server dictionary,
 * where the area and role come as comma-separated pairs and fall back to the first WolfTextInfo
 * entries when a pair is incomplete.
 */
using System.Collections;

using com.brabenor.tool;

public class MakeFriendInfo
{
    public string find;
    public string role_1;
    public string role_2;
    public string area_1;
    public string area_2;
    public string time;
    public string tags;//个性标签
    public string desc;//状态描述

    public MakeFriendInfo ()
    { }

    /// <summary>
    /// The parameters take desc before tags, which differs from the order in which the fields are
    /// declared.
    /// </summary>
    public MakeFriendInfo (string find, string role_1, string role_2, string area_1, string area_2, string time, string desc, string tags)
    {
        this.find = find;
        this.role_1 = role_1;
        this.role_2 = role_2;
        this.area_1 = area_1;
        this.area_2 = area_2;
        this.time = time;
        this.desc = desc;
        this.tags = tags;
    }

    public MakeFriendInfo (IDictionary dic)
    {
        find = CollectionTool.GetValue<string> (dic, "mftype");
        string _area = CollectionTool.GetValue<string> (dic, "address");
        // "address" is split on commas. For example, "A,B" gives area_1 "A" and area_2 "B". Parts
        // after the second are ignored, and fewer than two parts uses the index-0 area texts
        // instead.
        string[] _areas = _area.Split (',');
        if (_areas.Length >= 2)
        {
            area_1 = _areas[0];
            area_2 = _areas[1];
        }
        else
        {
            area_1 = WolfTextInfo.GetStringArea1 (0);
            area_2 = WolfTextInfo.GetStringArea2 (0, 0);
        }
        string _role = CollectionTool.GetValue<string> (dic, "idcard");
        // "idcard" follows the same rule: the first two comma parts become role_1 and role_2,
        // otherwise both fall back to the role text at index 0.
        string[] _roles = _role.Split (',');
        if (_roles.Length >= 2)
        {
            role_1 = _roles[0];
            role_2 = _roles[1];
        }
        else
        {
            role_1 = WolfTextInfo.GetStringRole (0);
            role_2 = WolfTextInfo.GetStringRole (0);
        }

        // The online time, tags and sign are copied as strings without any checks.
        time = CollectionTool.GetValue<string> (dic, "onlinetime");
        tags = CollectionTool.GetValue<string> (dic, "owntag");
        desc = CollectionTool.GetValue<string> (dic, "ownsign");
    }
}
