/*
 * Holds win and total game counts for each role, split into normal and rank games, plus an "all"
 * entry summed across the six role slots. The default constructor fills random numbers, while the
 * list constructor parses server dictionaries into slots indexed by role value. Data derives wins,
 * totals, win rate and losses for a chosen Type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class RankInfo {
    public Data all;
    public Data[] role_infos;
    public RankInfo() {
        role_infos = new Data[6];
        for (int i = 0; i < role_infos.Length; i++) {
            role_infos[i] = new Data();
        }
        // The aggregate has to be built last, because it reads every slot; a null slot would throw
        // there.
        all = new Data(role_infos);
    }
    public RankInfo(List<object> list) {
        role_infos = new Data[6];
        // Each entry is stored at the integer value of its role, so a later entry with the same
        // role replaces an earlier one. A role value of 6 or more throws IndexOutOfRangeException.
        for (int i = 0; i < list.Count; i++) {
            var dic = list[i] as Dictionary<string, object>;
            Data data = new Data(dic);
            role_infos[(int)data.role] = data;
        }
        for (int i = 0; i < role_infos.Length; i++) {
            // Roles missing from the list get zeroed entries, so every slot is non-null before the
            // aggregate is built.
            if (role_infos[i] == null) {
                role_infos[i] = new Data((WolfPlayer.Role)i);
            }
        }
        all = new Data(role_infos);
    }
    public class Data {
        public WolfPlayer.Role role;
        int game_win_normal;
        int game_total_normal;
        int game_win_rank;
        int game_total_rank;
        public Data() {
            // Random.Range with ints excludes its maximum, so wins fall in 1..99 and totals in
            // [win, 3*win). For example, win 10 gives a total of 10 to 29, so a total is never
            // below its wins.
            game_win_normal = UnityEngine.Random.Range(1, 100);
            game_win_rank = UnityEngine.Random.Range(1, 100);
            game_total_normal = UnityEngine.Random.Range(game_win_normal, game_win_normal * 3);
            game_total_rank = UnityEngine.Random.Range(game_win_rank, game_win_rank * 3);
        }
        public Data(WolfPlayer.Role role) {
            this.role = role;
            game_win_normal = 0;
            game_win_rank = 0;
            game_total_normal = 0;
            game_total_rank = 0;
        }
        /// <summary>
        /// The aggregate sums the four counters over all entries and leaves role at its default
        /// value.
        /// </summary>
        public Data(Data[] data) {
            for (int i = 0; i < data.Length; i++) {
                game_win_normal += data[i].game_win_normal;
                game_total_normal += data[i].game_total_normal;
                game_win_rank += data[i].game_win_rank;
                game_total_rank += data[i].game_total_rank;
            }
        }
        public Data(Dictionary<string,object> dic) {
            string role_d = com.brabenor.tool.CollectionTool.GetValue<string>(dic,"role");
            // Only the first character of the "role" string is passed to MatchMode.GetRole.
            role = MatchMode.GetRole(role_d[0]);

            game_win_normal = com.brabenor.tool.CollectionTool.GetValue<int>(dic, "win_time_1");
            game_total_normal = com.brabenor.tool.CollectionTool.GetValue<int>(dic, "sum_time_1");
            game_win_rank = com.brabenor.tool.CollectionTool.GetValue<int>(dic, "win_time_2");
            game_total_rank = com.brabenor.tool.CollectionTool.GetValue<int>(dic, "sum_time_2");
        }
        public override string ToString() {
            return base.ToString () + "  game_win_all=" + game_win_normal + "  game_total_all=" + game_total_normal + "    game_win_rank=" + game_win_rank + "  game_total_rank=" + game_total_rank;
        }
        public int GetWin(Type type) {
            switch (type) {
                case Type.All:
                    return game_win_normal + game_win_rank;
                case Type.Rank:
                    return game_win_rank;
                case Type.Normal:
                    return game_win_normal;
                default:
                    return 0;
            }
        }
        public int GetTotal(Type type) {
            switch (type) {
                case Type.All:
                    return game_total_normal + game_total_rank;
                case Type.Rank:
                    return game_total_rank;
                case Type.Normal:
                    return game_total_normal;
                default:
                    return 0;
            }
        }
        public int GetWinRate(Type type) {
            int win = GetWin(type);
            int total = GetTotal(type);
            if (total == 0) {
                return 0;
            } else {
                // Integer division truncates the percentage: 7 wins of 9 gives 700/9 = 77. A total
                // of 0 returns 0 rather than dividing.
                return win * 100 / total;
            }
        }
        /// <summary>
        /// Losses are total minus wins for the same Type, e.g. All with 30 total and 12 wins gives
        /// 18.
        /// </summary>
        public int GetFail(Type type) {
            return GetTotal(type) - GetWin(type);
        }
    }
    public enum Type {
        All,
        Rank,
        Normal,
    }
}
