/*
 * Builds an end-of-game summary from a parsed dictionary: the good-side and wolf-side lists of
 * seat and role pairs, the winner, and a replay. It then writes each listed role onto the
 * WolfPlayer at that seat in the given array. That array is shared with the caller, so when the
 * constructor returns, the caller's players carry their revealed roles.
 */
using System.Collections;
using System.Collections.Generic;
using com.telsaren.wolf.data;
namespace com.telsaren.wolf
{
    public class GameResult
    {
        public enum Victory { Good, Wolf }

        public class RoleResult
        {

            public int index;
            public WolfPlayer.Role role;

            public RoleResult(IDictionary dic)
            {
                // The seat arrives under "sit" as a string and is later used directly as an index
                // into the players array.
                index = int.Parse((string)dic["sit"]);
                role = WolfParse.TranformRole((string)dic["role"]);
            }
        }
       
        public RoleResult[] good_side;
        public RoleResult[] wolf_side;
        public Victory victory;
        public ReplayNew replay;

        public WolfPlayer[] players;
        public int seat_player;
        public GameResult(IDictionary dic, WolfPlayer[] players, int seat_player)
        {
            this.seat_player = seat_player;
            good_side = ParseRole(dic["good_side"] as IList);
            wolf_side = ParseRole(dic["wolf_side"] as IList);
            // Any value other than the string "1" gives Victory.Wolf.
            victory = (string)dic["win"] == "1" ? Victory.Good : Victory.Wolf;
            replay = new ReplayNew(dic);
            this.players = players;
            // Precondition: every listed seat must be a valid index into players, which is updated
            // in place. A seat outside the array throws.
            for (int i = 0; i < good_side.Length; i++)
            {
                int seat_good = good_side[i].index;
                players[seat_good].SetRole(good_side[i].role);
               
            }
            for (int i = 0; i < wolf_side.Length; i++)
            {
                int seat_good = wolf_side[i].index;
                players[seat_good].SetRole(wolf_side[i].role);

            }

        }

        RoleResult[] ParseRole(IList list)
        {
            // Builds one RoleResult per list entry, in list order; an empty list gives an empty
            // array.
            RoleResult[] re = new RoleResult[list.Count];
            for (int i = 0; i < re.Length; i++)
            {
                IDictionary dic = list[i] as IDictionary;
                re[i] = new RoleResult(dic);
            }
            return re;
        }
       
    }
}
