/*
 * Maps each replay action type to a parser that turns its params into one line of display text.
 * Seats are zero-based in the data and shown one-based. ParseAction builds the map on its first
 * use and returns an empty string for unknown types. curr_police is shared static state that lets
 * ParsePolice tell an election apart from a transfer, so it has to be reset before each replay.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using com.telsaren.wolf;
using com.telsaren.wolf.data;

using com.brabenor.tool;

using UnityEngine;

public static class ReplayParse
{
    private delegate string Parse (object parms);
    static Dictionary<string, Parse> dic_parse;
    /// <summary>
    /// -1 means no current police. ParsePolice updates it, and Reset sets it back to -1.
    /// </summary>
    static int curr_police = -1;

    public static void Init ()
    {
        // Each call builds a new map, so calling Init again replaces the earlier one instead of
        // failing on duplicate keys.
        dic_parse = new Dictionary<string, Parse> ();
        dic_parse.Add ("Wolf_Do", ParseWolfDo);
        dic_parse.Add ("Witch_Do", ParseWitchDo);
        dic_parse.Add ("Foresight_Do", ParseProphetDo);
        dic_parse.Add ("Guard_Do", ParseGuardDo);
        dic_parse.Add ("Police_Applys", ParseCampains);
        dic_parse.Add ("Vote_Result", ParseVoteResult);
        dic_parse.Add ("New_Police", ParsePolice);
        dic_parse.Add ("Dead", ParseDeath);
        dic_parse.Add ("Wolf_Suicide", ParseSuicide);
        dic_parse.Add ("Hunter_Do", OnHunterKill);
    }

    static string OnHunterKill (object parms)
    {
        // A non-negative seat is the hunter's target, and a negative one means the hunter chose
        // not to shoot.
        int sit = int.Parse ((string)parms);
        if (sit >= 0)
        {
            return string.Format ("发动技能:猎人带走[{0}号]", sit + 1); 
        }
        else
        {
            return "发动技能:猎人放弃发动技能";
        }
    }

    static string ParseSuicide (object parms)
    {
        int sit = int.Parse ((string)parms);
        return string.Format ("狼人:[{0}号]自爆", sit + 1);
    }

    static string ParseDeath (object parms)
    {
        int[] death = WolfParse.GetList ((string)parms);
        if (death == null || death.Length == 0)
        {
            return "死亡讯息:平安夜";
        }
        else
        {
            return string.Format ("死亡讯息:{0}死亡", WolfParse.ParseIndex (death));
        }
    }

    static string ParsePolice (object parms)
    {
        int sit = int.Parse ((string)parms);
        string log = string.Empty;
        if (sit >= 0)
        {
            // Whether a police existed decides the wording: with none, a seat means elected, and
            // with one, a seat means the badge was handed over.
            if (curr_police < 0) 
            {
                log = string.Format ("竞选结果:[{0}号]当选警长", sit + 1); 
            }
            else
            {
                log = string.Format ("警长:移交警徽给[{0}号]", sit + 1);
            }
        }
        else
        {
            // A negative seat gives "no one elected" when there was no police, and "badge torn up"
            // when there was one.
            if (curr_police < 0) 
            {
                log = "警长:无人当选警长"; 
            }
            else
            {
                log = string.Format ("警长:警徽被撕毁", sit + 1);
            }
        }
        // The new seat is stored even when negative, so after the badge is torn a later
        // non-negative seat counts as an election again. For example, the sequence 3, -1 gives
        // "[4号]当选警长" and then "警徽被撕毁".
        curr_police = sit;
        return log;
    }

    static string ParseVote (object parms)
    {
        IDictionary dic = parms as IDictionary;
        string log = string.Empty;
        if (dic.Contains ("vote_result"))
        {
            int sit = int.Parse (CollectionTool.GetValue<string> (dic, "vote_result"));
            if (sit >= 0)
            {
                log = string.Format ("公投讯息:[{0}号]被公投出局", sit + 1);
            }
        }
        return log;
    }

    static string ParseVoteResult (object parms)
    {
        string info = parms as string;
        string log = string.Empty;
        // A null, empty or non-string param gives an empty log, and Round leaves that action out.
        if (string.IsNullOrEmpty (info))
        {

        }
        else
        {
            int sit = int.Parse (info);
            if (sit >= 0)
            {
                log = string.Format ("公投讯息:[{0}号]被公投出局", sit + 1);
            }
            else
            {
                // A negative seat means no one was voted out.
                log = string.Format ("公投讯息:无人被公投出局", sit + 1);
            }
        }
        return log;
    }

    static string ParseCampains (object parms)
    {
        int[] showids = WolfParse.GetList ((string)parms);
        // A null or empty seat list gives "参与竞选:无人".
        if (showids == null || showids.Length == 0)
        {
            return "参与竞选:无人"; 
        }
        string sits = WolfParse.ParseIndex (showids);
        return string.Format ("参与竞选:{0}", sits);
    }

    static string ParseGuardDo (object parms)
    {
        int sit = int.Parse ((string)parms);
        if (sit >= 0)
        {
            return string.Format ("守卫:守护[{0}号]", sit + 1);
        }
        else
        {
            return "守卫:没有操作";
        }
    }

    static string ParseProphetDo (object param)
    {
        // The params take the form "seat|result". For example, "2|1" gives seat [3号] as good, and
        // any result other than "1" is shown as a wolf.
        string[] datas = ((string)param).Split ('|');
        if (param != "-1")
        {
            int sit = int.Parse (datas[0]);
            // Without a result part, or with a negative seat, the line is "no action".
            if (datas.Length > 1 && sit >= 0)
            {
                return string.Format ("预言家:验[{0}号]是{1}", sit + 1, datas[1] == "1" ? "好人" : "狼人");
            }
            else
            {
                return "预言家:没有操作";
            }
        }
        else
        {
            return "预言家:没有操作";
        }
    }

    static string ParseWolfDo (object param)
    {
        int sit = int.Parse ((string)param);
        if (sit >= 0)
        {
            return string.Format ("狼人:杀死[{0}号]", sit + 1);
        }
        else
        {
            return "狼人:没有操作";
        }
    }

    static string ParseWitchDo (object param)
    {
        // The first part is the witch's action code: "JY" and "BYY" need nothing more, while "DY"
        // needs a seat as the second part, so "DY|3" poisons [4号].
        string[] datas = ((string)param).Split ('|');
        if (datas[0] == "JY")
        {
            return "女巫:使用解药";
        }
        else if (datas[0] == "BYY")
        {
            return "女巫:不用药";
        }
        else if (datas[0] == "DY")
        {
            int sit = int.Parse (datas[1]);
            return string.Format ("女巫:毒杀[{0}号]", sit + 1);
        }
        else
        {
            return "女巫:没有操作";
        }
    }

    internal static string ParseAction (string type, object param)
    {
        // The parser map is built on first use, so callers do not have to call Init themselves.
        if (dic_parse == null)
        {
            Init ();
        }
        if (dic_parse.ContainsKey (type))
        {
            return dic_parse[type] (param);
        }
        else
        {
            return string.Empty;
        }
    }

    internal static void Reset ()
    {
        curr_police = -1;
    }
}
