/*
 * Turns game server messages into a flat list of timestamped text steps and returns the most
 * recent ones as one string. AddProtocol reads a message's "msgcode", casts it to WolfServer.Resp
 * and sends its payload to a Parse method for that code. Each Parse method reads seat indices or
 * state data and appends a step. The string constructor replays a log of one JSON message per line
 * through the same path. GetCurrRound returns this instance, so every step goes into the single
 * steps list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using com.telsaren.wolf;
using com.telsaren.wolf.data;
using com.telsaren.wolf.state;

using MiniJSON;

using com.brabenor.tool;

using UnityEngine;
using UnityEngine.UI;

public class GameLog
{
    /// <summary>
    /// Steps in the order they were added. GetLog reads from the end of this list.
    /// </summary>
    List<Step> steps;
    int curr_day;

    public GameLog ()
    {
        steps = new List<Step> ();
    }

    public GameLog (string str)
    {
        steps = new List<Step> ();
        StringReader reader = new StringReader (str);
        string line;
        // Reading stops at the end of the text or at the first empty line, whichever comes first.
        while (!string.IsNullOrEmpty (line = reader.ReadLine ()))
        {
            if (string.IsNullOrEmpty (str))
            {
                return;
            }
            Dictionary<string, object> dic = Json.Deserialize (line) as Dictionary<string, object>;
            AddProtocol (dic);
        }
    }

    internal void AddStep (Step step)
    {
        this.steps.Add (step);
    }

    public void AddProtocol (IDictionary data)
    {
        if (data == null)
        {
            return;
        }
        // "msgcode" must be a numeric string, because int.Parse throws on anything else. Codes
        // with no case below are ignored.
        int code = int.Parse ((string)data["msgcode"]);
        Dictionary<string, object> payload = null;
        // payload stays null when the message has no "payload" key, and the Parse methods index
        // into it directly.
        if (data.Contains ("payload"))
        {
            payload = data["payload"] as Dictionary<string, object>;
        }
        WolfServer.Resp resp = (WolfServer.Resp)code;
        switch (resp)
        {
        case WolfServer.Resp.State_Change:
            {
                ParseStateChange (payload);
            }
            break;
        case WolfServer.Resp.Wolf_Kill_Notify:
            {
                ParseWolfNotify (payload);
            }
            break;
        // A vote result and a police pick result share one parser, because both carry a
        // "vote_result" seat.
        case WolfServer.Resp.Vote_Result:
            {
                ParseVoteResult (payload);
            }
            break;
        case WolfServer.Resp.Pick_Police_Result:
            {
                ParseVoteResult (payload);
            }
            break;
        case WolfServer.Resp.Police_Change:
            {
                ParsePoliceChange (payload);
            }
            break;
        case WolfServer.Resp.No_Vote_Police:
            {
                GetCurrRound ().AddStep (new Step ("无人被任命为警长"));
            }
            break;
        // Show_Death reads the "death" list and Hunter_Do_Result reads "kill_who"; the event
        // passed in chooses which one.
        case WolfServer.Resp.Show_Death:
            {
                ParseShowDeath (payload, StateDead.Event.Dawn);
            }
            break;
        case WolfServer.Resp.Hunter_Do_Result:
            {
                ParseShowDeath (payload, StateDead.Event.Hunter);
            }
            break;
        case WolfServer.Resp.Game_Result:
            {
                ParseGameResult (payload);
            }
            break;
        case WolfServer.Resp.Wolf_Suicide_Result:
            {
                ParseWolfSuicide (payload);
            }
            break;
        case WolfServer.Resp.Police_Exit:
            {
                ParsePoliceExit (payload);
            }
            break;
        case WolfServer.Resp.Table_Init:
            {
                ParseTableinit (payload);
            }
            break;
        }
    }

    private void ParseTableinit (Dictionary<string, object> dic)
    {
        int sit = int.Parse ((string)dic["sit"]);
        WolfPlayer.Role role = WolfParse.TranformRole ((string)dic["role"]);
        GetCurrRound ().AddStep (new Step ("游戏开始"));
        // Seats are zero-based in the data and shown one-based, so "sit" "0" is displayed as [1号].
        GetCurrRound ().AddStep (new Step (string.Format ("您的身份是{0},座位是[{1}号]", WolfParse.GetRoleTitle (role), sit + 1)));
    }

    private void ParsePoliceExit (Dictionary<string, object> dic)
    {
        int sit = int.Parse ((string)dic["sit"]);
        GetCurrRound ().AddStep (new Step (string.Format ("[{0}号]玩家退出了警长竞选", sit + 1)));
    }

    private void ParseWolfSuicide (Dictionary<string, object> dic)
    {
        int sit = int.Parse ((string)dic["sit"]);
        GetCurrRound ().AddStep (new Step (string.Format ("[{0}号]狼人自爆", sit + 1)));
    }

    private void ParseGameResult (Dictionary<string, object> dic)
    {
        // A "win" of "1" maps to enum value 0 (Good); anything else maps to 1 (Wolf).
        GameResult.Victory victory = (GameResult.Victory)((string)dic["win"] == "1" ? 0 : 1);
        if (victory == GameResult.Victory.Good)
        {
            GetCurrRound ().AddStep (new Step ("好人胜利"));
        }
        else
        {
            GetCurrRound ().AddStep (new Step ("狼人胜利"));
        }
    }

    private void ParseShowDeath (Dictionary<string, object> dic, StateDead.Event evt)
    {
        int[] dead = null;
        switch (evt)
        {
        case StateDead.Event.Hunter:
            {
                dead = WolfParse.GetList ((string)dic["kill_who"]);
                // A hunter result with no victims adds no step, whereas a dawn with no deaths adds
                // a "平安夜" step.
                if (dead == null || dead.Length == 0)
                {
                    
                }
                else
                {
                    GetCurrRound ().AddStep (new Step (string.Format ("{0}死亡", WolfParse.ParseIndex (dead))));
                }
            }
            break;
        case StateDead.Event.Dawn:
            {
                dead = WolfParse.GetList ((string)dic["death"]);
                if (dead == null || dead.Length == 0)
                {
                    GetCurrRound ().AddStep (new Step ("平安夜"));
                }
                else
                {
                    GetCurrRound ().AddStep (new Step (string.Format ("{0}死亡", WolfParse.ParseIndex (dead))));
                }
            }
            break;
        }
    }

    private void ParsePoliceChange (Dictionary<string, object> dic)
    {
        int new_police = int.Parse ((string)dic["new_police"]);
        // A value of -1 means no police was appointed. Any other value is a zero-based seat.
        if (new_police == -1)
        {
            GetCurrRound ().AddStep (new Step ("无人被任命为警长"));
        }
        else
        {
            GetCurrRound ().AddStep (new Step (string.Format ("[{0}号]玩家为警长", new_police + 1)));
        }
    }

    private void ParseVoteResult (Dictionary<string, object> dic)
    {
        if (dic.ContainsKey ("vote_result"))
        {
            int sit = int.Parse (CollectionTool.GetValue<string> (dic, "vote_result"));
            // A negative seat adds no step.
            if (sit >= 0)
            {
                string str = string.Format ("[{0}号]玩家被投票出局", sit + 1);
                GetCurrRound ().AddStep (new Step (str));
            }
        }
    }

    private void ParseWolfNotify (Dictionary<string, object> payload)
    {
        
    }

    /// <summary>
    /// All rounds share this one log, so the steps from every message end up in the same list.
    /// </summary>
    GameLog GetCurrRound ()
    {
        return this;
    }

    void ParseStateChange (Dictionary<string, object> dic)
    {
        // "cur_state" is parsed and cast to WolfGame.StateCode. Only the campaign apply, campaign
        // discuss, discuss order, discuss and vote-to-kill states add steps; the rest do nothing.
        WolfGame.StateCode code = (WolfGame.StateCode)(int.Parse ((string)dic["cur_state"]));
        switch (code)
        {
        case WolfGame.StateCode.TABLE_STATE_WAIT_BEGIN:
            {
            }
            break;
        case WolfGame.StateCode.TABLE_STATE_PICK_ROLE:
            {
            }
            break;
        case WolfGame.StateCode.TABLE_STATE_GO_NIGHT:
            {
            }
            break;
        case WolfGame.StateCode.TABLE_STATE_GO_DAY:
            {
            }
            break;
        case WolfGame.StateCode.TABLE_STATE_WOLF_DO:
            {
            }
            break;
        case WolfGame.StateCode.TABLE_STATE_CAMPAIN_APPLY:
            GetCurrRound ().AddStep (new Step ("开始竞选警长"));
            break;
        case WolfGame.StateCode.TABLE_STATE_CAMPAIN_DISSCUSS:
            OnCampainPoliceTalk (dic);
            break;
        case WolfGame.StateCode.TABLE_STATE_CAMPAIN__VOTE:
            {
            }
            break;
        case WolfGame.StateCode.TABLE_STATE_DISCUSS_ORDER:
            {
                GetCurrRound ().AddStep (new Step (string.Format ("警长决定发言顺序")));
            }
            break;
        case WolfGame.StateCode.TABLE_STATE_DISCUSS:
            // "state_data" has the form "type|seats". A type of 1 means clockwise and any other
            // value means counter-clockwise. For example, "1" has no seat part, so the step is
            // "开始本轮发言(顺时针)". When a seat list is present, the step instead names the seats that
            // speak because of a tied vote.
            string info = (string)dic["state_data"];
            string[] ls = info.Split ('|');
            int type = int.Parse (ls[0]);
            int[] showids = null;
            if (ls.Length > 1)
            {
                showids = WolfParse.GetList (ls[1]);
            }
            if (showids == null)
            {
                GetCurrRound ().AddStep (new Step (string.Format ("开始本轮发言({0})", type == 1 ? "顺时针" : "逆时针")));
            }
            else
            {
                GetCurrRound ().AddStep (new Step (string.Format ("{0}平票发言", WolfParse.ParseIndex (showids))));
            }
            break;
        case WolfGame.StateCode.TABLE_STATE_VOTE_TO_KILL:
            GetCurrRound ().AddStep (new Step ("开始投票狼人"));
            break;
        case WolfGame.StateCode.TABLE_STATE_GOD_DO:
            {
            }
            break;
        }
    }

    private void OnCampainPoliceTalk (Dictionary<string, object> dic)
    {
        // "state_data" is the list of seats that joined the police campaign, formatted for display
        // by WolfParse.ParseIndex.
        int[] showids = WolfParse.GetList ((string)dic["state_data"]);
        string sit = WolfParse.ParseIndex (showids);
        GetCurrRound ().AddStep (new Step (string.Format ("{0}参加上警", sit)));
    }

    /// <summary>
    /// 获取最近p条日志文本。
    /// </summary>
    /// <returns>The log.</returns>
    /// <param name="p">日志条数。</param>
    internal string GetLog (int p)
    {
        string log = string.Empty;
        // The start index is clamped at 0. With 5 steps and p = 3 the start is 2, so steps 2 to 4
        // are joined by newlines. If p is larger than the count, every step is returned. If p is 0
        // or negative, the start is at or past the end and the result is empty.
        int index = steps.Count - p;
        if (index < 0)
        {
            index = 0;
        }
        for (int i = index; i < steps.Count; i ++)
        {
            log += steps[i].GetText ();
            if (i != steps.Count - 1)
            {
                log += "\n";
            }
        }
        return log;
    }

    public class Step
    {
        string text;

        public Step (string text)
        {
            // The current local time as HH:mm:ss, wrapped in the bracket tags shown, is added in
            // front of the text when the step is created.
            this.text = string.Format ("[00f000]{0}[-] {1}", DateTime.Now.ToString ("HH:mm:ss"), text);
        }

        public string GetText ()
        {
            return text;
        }
    }
}
