/*
 * Converts between server values and game types, such as role codes, millisecond time strings and
 * comma-separated index lists, and produces Chinese display text. data is a flat table of three
 * strings per role (title, skill, goal), indexed by the role's integer value times three.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using com.brabenor.tool;
namespace com.telsaren.wolf.data {
    public static class WolfParse {

        /// <summary>
        /// Missing, empty and negative times all return this -1 sentinel.
        /// </summary>
        const float default_time = -1;
        public static string[] data = new string[]{
            "狼人", "夜间杀人","杀光所有村民",
            "预言家","夜间查看任意玩家身份","公投出所有狼人",
            "女巫","夜间使用毒药和解药","公投出所有狼人",
            "平民","无","公投出所有狼人",
            "守卫","夜间守卫一名玩家","公投出所有狼人",
            "猎人","反杀一名玩家","公投出所有狼人"
        };
        public static string GetRoleDescription(WolfPlayer.Role role) {
            int index = (int)role;
            // A role value of 2 reads entries 6, 7 and 8.
            string title = data[index * 3];
            string skill = data[index * 3 + 1];
            string target = data[index * 3 + 2];
            return string.Format("技能:{0}\n\n目标:{1}", skill, target);
        }

        internal static string GetRoleTitle(WolfPlayer.Role role) {
            int index = (int)role;
            string title = data[index * 3];
            return title;
        }

        internal static string GetModeCamp(MatchMode.Type type) {
            switch (type) {
                case MatchMode.Type.ALL:
                    return "屠城局";
                case MatchMode.Type.CAMP:
                    return "屠边局";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Converts a millisecond string to seconds: "1500" gives 1.5f. A non-string value makes
        /// the cast throw, and a non-numeric string makes int.Parse throw.
        /// </summary>
        public static float GetTime(IDictionary dic, string key = "time") {
            if (dic!=null && dic.Contains(key)) {
                string str = (string)dic[key];
                if (string.IsNullOrEmpty(str)) {
                    return default_time;
                }
                if ((str as string).StartsWith("-")) {
                    return default_time;
                }
                return int.Parse((string)dic[key]) * 0.001f;
            }
            return default_time;
        }
        /// <summary>
        /// Returns null for an empty string or "-1". Otherwise "1,3" becomes {1,3}, and any
        /// non-numeric part throws.
        /// </summary>
        public static int[] GetList(string p) {
            if (string.IsNullOrEmpty(p)) {
                return null;
            }
            if (p == "-1") {
                return null;
            }
            string[] ss = p.Split(',');
            int[] res = new int[ss.Length];
            for (int i = 0; i < ss.Length; i++) {
                res[i] = int.Parse(ss[i]);
            }
            return res;
        }
        /// <summary>
        /// Zero-based indexes are shown one-based: {0,2} gives "[1号],[3号]". Null gives "无人", and an
        /// empty array gives an empty string.
        /// </summary>
        public static string ParseIndex(int[] indexs) {
            string res = string.Empty;
            if (indexs != null) {
                for (int i = 0; i < indexs.Length; i++) {
                    res += string.Format("[{0}号]{1}", indexs[i] + 1, i < indexs.Length - 1 ? "," : string.Empty);
                }
            } else {
                res = "无人";
            }
            return res;
        }



        /// <summary>
        /// Only the server codes 1, 2 and 10 to 13 map to roles, and any other number gives Unkown.
        /// A non-numeric string throws from int.Parse.
        /// </summary>
        public static WolfPlayer.Role TranformRole(string p) {
            int role = int.Parse(p);
            switch (role) {
                case 1:
                    return WolfPlayer.Role.Werewolf;
                case 2:
                    return WolfPlayer.Role.Villiage;
                case 10:
                    return WolfPlayer.Role.Prophet;
                case 11:
                    return WolfPlayer.Role.Witch;
                case 12:
                    return WolfPlayer.Role.Hunter;
                case 13:
                    return WolfPlayer.Role.Guard;
                default:
                    return WolfPlayer.Role.Unkown;
            }

        }


        /// <summary>
        /// This is the inverse of the string overload. Roles not listed give 0, which the string
        /// overload turns back into Unkown.
        /// </summary>
        public static int TranformRole(WolfPlayer.Role role) {
            switch (role) {
                case WolfPlayer.Role.Werewolf:
                    return 1;
                case WolfPlayer.Role.Villiage:
                    return 2;
                case WolfPlayer.Role.Prophet:
                    return 10;
                case WolfPlayer.Role.Witch:
                    return 11;
                case WolfPlayer.Role.Hunter:
                    return 12;
                case WolfPlayer.Role.Guard:
                    return 13;
                default:
                    return 0;
            }
        }
    }
}
