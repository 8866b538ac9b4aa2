/*
 * Turns a dictionary of voter and target seats into per-target tallies. Each VoteList gathers the
 * voters for one target plus a weighted score, where the police voter's ballot counts 3 and every
 * other ballot counts 2. VoteResultSPK walks a list of entries and builds a VoteResult from each
 * one that holds a police election or a kill vote, recording its type and, for kill votes, its
 * day. WolfRound maps a round number to day and night numbers and labels, where the dawn after
 * round r is day r+1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.brabenor.tool;
using UnityEngine;
namespace com.telsaren.wolf
{
    public class VoteResult
    {
        /// <summary>
        /// Negative targets are folded into this value, and OnSortVote always places its list last.
        /// </summary>
        public static int Waiver_Index = 99;
        
       
        public List<VoteList> list_votes;
        public int police_index;
        public VoteResult(IDictionary dic,int police_index)
        {
            list_votes = new List<VoteList>();
            this.police_index = police_index;
            // The cast requires a Dictionary<string, object> whose keys are voter seats and whose
            // values are target seats as strings; any other dictionary type throws
            // InvalidCastException.
            foreach (KeyValuePair<string, System.Object> kvp in ((Dictionary<string, System.Object>)dic))
            {
                int vote_index = int.Parse(kvp.Key);
                int target_index = int.Parse((string)kvp.Value);
                if (target_index < 0)
                {
                    target_index = Waiver_Index;
                }
                VoteList list_target =  GetList(target_index);
                if(list_target == null)
                {
                    list_target = new VoteList(target_index);
                    list_votes.Add(list_target);
                }
                // Example: with police_index 4, seats 4 and 2 both voting for 7 give target 7 a
                // weight of 3+2=5.
                list_target.AddVote(vote_index, vote_index == police_index ? 3:2);
            }

            // Voters inside each list are sorted ascending before the lists themselves are
            // ordered.
            foreach (VoteList vl in list_votes)
            {
                vl.Sort();
            }
          
                
            list_votes.Sort(OnSortVote);
            Debug.Log("------------------------------------Sort Vote:" + CollectionTool.Print(list_votes));
           
           
        }

        /// <summary>
        /// Orders lists by weight descending, breaks ties with the lower target seat first, and
        /// puts the Waiver_Index list last. Example: target 3 with weight 4, target 5 with weight 4
        /// and target 1 with weight 6 sort to 1, 3, 5.
        /// </summary>
        int OnSortVote(VoteList x, VoteList y)
        {
            // Checked before weights so the waiver list sorts last whatever its weight. Only one
            // such list can exist, because GetList reuses an existing list for the same target.
            if (x.target == Waiver_Index)
            {
                return 1;
                
            }
            if (y.target == Waiver_Index)
            {
                return -1;
            }
            if (x.vote_weight != y.vote_weight)
            {
                return y.vote_weight - x.vote_weight;
            }

            return x.target - y.target;
        }
        /// <summary>
        /// Linear search that returns null when no list has this target; the constructor then
        /// creates and adds one.
        /// </summary>
        public VoteList GetList(int target)
        {
            for (int i = 0; i < list_votes.Count; i++)
            {
                if (list_votes[i].target == target)
                {
                    return list_votes[i];
                }
            }
            return null;

        }
        public class VoteList
        {
            public int target;
            public int vote_weight;
            public List<int> votes;
            

            public VoteList(int target) 
            {
                this.target = target;
                votes = new List<int>();
                vote_weight = 0;
            }

            /// <summary>
            /// Adds the weight and records the voter; the same voter added twice counts twice.
            /// </summary>
            internal void AddVote(int index,int weight)
            {
                vote_weight += weight;
                votes.Add(index);

               
            }

            internal void Sort()
            {
                votes.Sort(OnSort);
            }

            /// <summary>
            /// Ascending seat order.
            /// </summary>
            int OnSort(int x, int y)
            {
                return x - y;
            }

            /// <summary>
            /// True if the given seat is among the voters for this target.
            /// </summary>
            internal bool HasPoliceVote(int police_index)
            {
                for (int i = 0; i < votes.Count; i++)
                {
                    if (votes[i] == police_index)
                    {
                        return true;
                    }
                }
                return false;
            }

            public override string ToString()
            {
                return base.ToString()+"   "+target+"   "+votes.Count;
            }
        }
    }

    public class VoteResultSPK
    {
        public enum Type { Police, Wolf}
        public Type[] types;
        public VoteResult[] vote_result;
        public int[] days;

        /// <summary>
        /// All three arrays share the list's length. An entry with neither key leaves a null
        /// VoteResult, the default Police type and day 0.
        /// </summary>
        public VoteResultSPK(IList list)
        {
            vote_result = new VoteResult[list.Count];
            types = new Type[list.Count];
            days = new int[list.Count];
            for (int i = 0; i < vote_result.Length; i++)
            {
                IDictionary dic = list[i] as IDictionary;
                if (dic.Contains("pick_police"))
                {
                    // A police index of -1 matches no seat, so every ballot weighs 2. The day is
                    // not read here, so it stays 0.
                    vote_result[i] = new VoteResult(dic["pick_police"] as IDictionary,-1);
                    types[i] = Type.Police;
                }
                else if (dic.Contains("vote_kill"))
                {
                    // police_index arrives as a string and must parse as an int, or int.Parse
                    // throws.
                    int police = int.Parse( CollectionTool.GetValue<string>(dic,"police_index"));

                    vote_result[i] = new VoteResult(dic["vote_kill"] as IDictionary,police);
                    types[i] = Type.Wolf;
                    days[i] = int.Parse((string)dic["day"]);
                }
            }
        }
    }

    public class WolfRound
    {
        public enum Day { Dawn, Dark }
        
        int round;
        public VoteResult vote_police;
        public VoteResult vote_wolf;
        public int target_kill;
        public WolfRound(int round)
        {
            this.round = round;
        }
        /// <summary>
        /// Dawn maps to round+1 and Dark to the round itself; for example, round 2 gives 3 at dawn
        /// and 2 after dark.
        /// </summary>
        public int GetDay(Day daynight)
        {
            if (daynight == Day.Dawn)
            {
                return round + 1;
            }
            return round;
        }

        /// <summary>
        /// Dark in round 0 gets its own first-night label. Otherwise the same rule as GetDay
        /// applies: day text uses round+1 and night text uses the round.
        /// </summary>
        internal static string GetDayText(int round, Day dn)
        {
            if (dn == Day.Dark && round == 0)
            {
                return "首夜";
            }
            int dd = 0;


            if (dn == Day.Dawn)
            {

                dd = round + 1;
                return string.Format("第{0}天", dd);
            }
            else
            {

                dd = round;
                return string.Format("第{0}夜", dd);
            }

        }



        /// <summary>
        /// Instance shortcut that passes this object's round to the static overload.
        /// </summary>
        internal string GetDayText(Day dn)
        {
            return GetDayText(round, dn);
        }
    }
}
