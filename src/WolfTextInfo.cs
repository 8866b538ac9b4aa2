/*
 * Static lookup tables of display text for search, time, role, title and area choices. The area
 * tables start null and are filled by Read from the "Data/area_list" text asset, so Read must run
 * before any area getter. Most getters go through CollectionTool.GetValue instead of indexing the
 * arrays directly.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using com.brabenor.tool;
public static class WolfTextInfo {
    public static string[] find_list = new string[] { "-", "小哥哥", "小姐姐" };
    public static string[] time_list = new string[] { "-", "白天", "晚上" };
    public static string[] role_list = new string[] { "-", "狼人", "平民", "女巫", "预言家", "守卫", "猎人" };
    public static string[] title_list = new string[] { "萌萌小新手" };
    public static string[] Area_List_1;
    public static string[][] Area_List_2;
    internal static string GetStringRole(int index) {
        return CollectionTool.GetValue<string>(role_list, index);
    }
    /// <summary>
    /// Returns 0 when no entry matches, so an unknown area maps to the same index as the first
    /// area.
    /// </summary>
    public static int GetIndexArea1(string area) {
        for (int i = 0; i < Area_List_1.Length; i++) {
            if (area == CollectionTool.GetValue<string>(Area_List_1, i)) {
                return i;
            }
        }
        return 0;
    }
    public static string GetStringArea1(int index) {
        return CollectionTool.GetValue<string>(Area_List_1, index);
    }
    public static string GetStringArea2(int index1, int index2) {
        // An out-of-range first index resets both indexes to 0, so the first sub-area of the first
        // group is returned.
        if (index1 >= Area_List_2.Length) {
            index1 = 0;
            index2 = 0;
        }
        return CollectionTool.GetValue<string>(Area_List_2[index1], index2);
    }
    public static string GetStringFind(int index) {
        return CollectionTool.GetValue<string>(find_list, index);
    }
    public static string GetStringTime(int index) {
        return CollectionTool.GetValue<string>(time_list, index);
    }
    public static void Read() {
        string str = Resources.Load<TextAsset>("Data/area_list").text;
        StringReader reader = new StringReader(str);
        string line = string.Empty;
        List<string> areas = new List<string>();
        List<string[]> sub_areas = new List<string[]>();
        // Reading stops at the first empty line or at end of text. Each line has the form
        // "area#sub1,sub2": for example "A#x,y" adds "A" and ["x","y"]. A line without '#' throws
        // on ss[1].
        while (!string.IsNullOrEmpty(line = reader.ReadLine())) {
            string[] ss = line.Split('#');
            areas.Add(ss[0]);
            string[] subs = ss[1].Split(',');
            sub_areas.Add(subs);
        }
        Area_List_1 = areas.ToArray();
        Area_List_2 = sub_areas.ToArray();
    }
    internal static string GetTitle(int playertitle) {
        // Only index 0 exists in title_list, so every other value, including negatives, returns
        // "-".
        if (playertitle >= 0 && playertitle < title_list.Length) {
            return title_list[playertitle];
        }
        return "-";
    }
}
