/*
 * Builds a player profile from a server dictionary. The nested "character" dictionary becomes a
 * WolfPlayerInfo, the "cobGains" list becomes a RankInfo, and the whole dictionary is also passed
 * to MakeFriendInfo. Scalar fields are read through CollectionTool.GetValue. The experience and
 * grade keys are optional and leave their fields at 0 when absent.
 */
using UnityEngine;
using System.Collections;
using com.brabenor.tool;
using System.Collections.Generic;

public class WolfPlayerDetail {
    public enum FriendPermission {
        /// <summary>
        /// 来自搜索全部点
        /// </summary>
        All,
        /// <summary>
        /// 来自friendlist点，搜索框为search friend
        /// </summary>
        Friend,
        /// <summary>
        /// 来自static friend点
        /// </summary>
        None,
    }


    /// <summary>
    /// id
    /// </summary>
    public string display_id;
    /// <summary>
    /// 玩家信息
    /// </summary>
    public WolfPlayerInfo player_info;
    public int permission;
    public string laborname;
    public int playertitle;
    public int rank;
    public int diamond;
    public int charm;

    public MakeFriendInfo friend_info;

    public RankInfo rank_info;
    /// <summary>
    /// 信用
    /// </summary>
    public int credit;
    /// <summary>
    /// 平均经验值
    /// </summary>
    public int avgExperence;
    /// <summary>
    /// 经验的差距
    /// </summary>
    public int gapExperence;
    /// <summary>
    /// 等级
    /// </summary>
    public int grade;
    public string user_id;
    public FriendPermission look_permission;
    public WolfPlayerDetail(IDictionary dic, string user_id) {
        this.user_id = user_id;
        this.player_info = new WolfPlayerInfo(dic["character"] as IDictionary);
        this.display_id = CollectionTool.GetValue<string>(dic, "id");
        this.permission = CollectionTool.GetValue<int>(dic, "permission");
        this.laborname = CollectionTool.GetValue<string>(dic,"laborname");
        this.credit = CollectionTool.GetValue<int>(dic, "credit");
        playertitle = -1;

        int.TryParse(CollectionTool.GetValue<string>(dic, "playertitle"), out playertitle);
        this.rank = CollectionTool.GetValue<int>(dic, "rank");
        this.diamond = CollectionTool.GetValue<int>(dic, "diamond");
        this.charm = CollectionTool.GetValue<int>(dic, "charm");

        // RankInfo iterates this list, so "cobGains" has to be present as a List<object>.
        this.rank_info = new RankInfo(dic["cobGains"] as List<object>);
        // The integer is cast to the enum without a range check: 0 is All, 1 is Friend and 2 is
        // None.
        look_permission = (FriendPermission)CollectionTool.GetValue<int>(dic, "look_permission");

        friend_info = new MakeFriendInfo(dic);
        // These keys are looked up only when present, so a missing key keeps the field at 0.
        if (dic.Contains("avgExperence")) {
            this.avgExperence = CollectionTool.GetValue<int>(dic, "avgExperence");
        }
        if (dic.Contains("gapExperence")) {
            this.gapExperence = CollectionTool.GetValue<int>(dic, "gapExperence");
        }
        if (dic.Contains("grade")) {
            this.grade = CollectionTool.GetValue<int>(dic, "grade");
        }
    }

}
