/*
 * Turns a replay dictionary into rounds of display text. Each Round reads its step name and a list
 * of typed actions, and ReplayParse turns each action into one log line. Because ReplayParse keeps
 * police state between calls, the constructor resets it before parsing the rounds in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using com.telsaren.wolf;

using com.brabenor.tool;

using UnityEngine;
using UnityEngine.UI;

public class ReplayNew
{
    public class Round
    {
        public enum Step
        {
            Night,
            Police,
            Day,
        }

        public Step step;

        public Action[] actions;
        public int round_index;
        public Round (IDictionary dic, int round_index)
        {
            this.round_index = round_index;
            // The "step" string must exactly match one of the names Night, Police or Day, because
            // Enum.Parse throws on any other value.
            step = (Step)(int)Enum.Parse (typeof (Step), CollectionTool.GetValue<string> (dic, "step"));
            IList list_actions = CollectionTool.GetValue<IList> (dic, "actions");
            List<Action> ls_actions = new List<Action> ();
            for (int i = 0; i < list_actions.Count; i ++)
            {
                IDictionary action = list_actions[i] as IDictionary;
                string type = CollectionTool.GetValue<string> (action, "type");
                object param = CollectionTool.GetValue<object> (action, "params");
                string log = ReplayParse.ParseAction (type, param);
                // Actions whose type has no parser, or whose parser returns an empty string, are
                // left out of actions.
                if (!string.IsNullOrEmpty (log))
                {
                    ls_actions.Add (new Action (log));
                }
            }
            actions = ls_actions.ToArray ();
        }

        internal string GetTitle ()
        {
            if (step == Step.Police)
            {
                return "竞选警长";
            }
            else
            {
                // Night passes WolfRound.Day value 1 and Day passes value 0, together with the
                // round index, to WolfRound.GetDayText.
                return WolfRound.GetDayText (round_index, (WolfRound.Day)(int)(step == Step.Night ? 1 : 0));
            }
        }

        internal string GetText ()
        {
            string str = string.Empty;
            for (int i = 0; i < actions.Length; i ++)
            {
                str += actions[i].desc;
                if (i != actions.Length - 1)
                {
                    str += "\n";
                }
            }
            return str;
        }
    }

    public class Action
    {
        public string desc;

        public Action (string desc)
        {
            this.desc = desc;
        }
    }

    public Round[] rounds;

    public ReplayNew (IDictionary dic)
    {
        // The police state must be cleared first, because ReplayParse is static and would
        // otherwise carry the last police seat over from an earlier replay.
        ReplayParse.Reset ();
        IList list_rounds = CollectionTool.GetValue<IList> (dic, "replays");
        rounds = new Round[list_rounds.Count];
        int index = 0;
        for (int i = 0; i < rounds.Length; i ++)
        {
            rounds[i] = new Round (list_rounds[i] as IDictionary, index);
            // The round index goes up only after a Day round. For example, the steps Night,
            // Police, Day, Night, Day get the indexes 0, 0, 0, 1, 1.
            if (rounds[i].step == Round.Step.Day)
            {
                index ++;
            }
        }
    }
}
