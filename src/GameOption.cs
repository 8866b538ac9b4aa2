/*
 * Keeps integer game options in a static dictionary, saved as key=value lines through FileAccess
 * under the name "options". ReadOption must run before GetValue or SetValue, because they use dic
 * directly. It loads the saved file and falls back to the bundled Data/config_option defaults.
 * When the Version numbers differ, it adds only the missing default keys, so user values survive.
 * SetValue changes memory only, and SaveOption must be called to persist the change.
 */
using UnityEngine;
using System.Collections.Generic;
using com.brabenor.tool;
using System.IO;
using System.Text;

public static class GameOption 
{
    

    /// <summary>
    /// Member names double as dictionary keys through ToString, so Type.BGM reads the key "BGM".
    /// </summary>
    public enum Type {
        BGM  ,
        SFX  ,
    }

    private const string file = "options";
    public static Dictionary<string, int> dic;

    public static void ReadOption()
    {

        string res = com.brabenor.tool.FileAccess.ReadFileString(file);
        if (!string.IsNullOrEmpty(res))
        {
            dic = ReadConfig(res);
        }

        TextAsset ta = Resources.Load<TextAsset>("Data/config_option");
        Dictionary<string, int> dic_copy = ReadConfig(ta.text);

        if (dic == null)
        {
            dic = dic_copy;
            SaveOption();
        }
        else
        {
            // Both sources need a Version key, or the indexer throws.
            int ver = dic["Version"];
            int ver_d = dic_copy["Version"];
            if (ver_d != ver)
            {
                foreach (KeyValuePair<string, int> ele in dic_copy)
                {
                    if(!dic.ContainsKey(ele.Key))
                        dic.Add(ele.Key, ele.Value);
                }
                // Example: saved Version 1 and default Version 2 with a new key X. X is added with
                // its default, existing values stay, Version becomes 2, and the file is rewritten.
                dic["Version"] = ver_d;
                SaveOption();
            }
        }
    }

    private static Dictionary<string, int> ReadConfig(string res)
    {
        Debug.Log("Read Option=" + res);
        Dictionary<string, int> tmp = new Dictionary<string, int>();
        StringReader reader = new StringReader(res);
        string line;
        // Empty lines are skipped. Each line needs '=' and an integer value, or parsing throws;
        // keys and values are trimmed, and a duplicate key throws.
        while ((line = reader.ReadLine()) != null)
        {
            if (string.IsNullOrEmpty(line))
            {
                continue;
            }
            int idx = line.IndexOf('=');
            string key = line.Substring(0, idx);
            int val = int.Parse(line.Substring(idx + 1, line.Length - idx - 1).Trim());

            tmp.Add(key.Trim(), val);
        }
        return tmp;
    }

    public static void SaveOption()
    {
        string res = GetString(dic);
        com.brabenor.tool.FileAccess.WriteFileString(file, res);

    }

    private static string GetString(Dictionary<string, int> dic)
    {
        StringBuilder sb = new StringBuilder();
       
        foreach (KeyValuePair<string, int> ele in dic)
        {
            
            sb.Append(ele.Key);
            sb.Append("=");
            sb.Append(ele.Value);
            sb.Append("\n");
        }

        return sb.ToString();
    }

    internal static int GetValue(Type key)
    {
        return GetValue(key.ToString());
    }

    internal static int GetValue(string key)
    {
        if (dic.ContainsKey(key))
        {
            return dic[key];
        }
        // Unknown keys read as 0.
        return 0;
    }


    internal static void SetValue(Type key, int p)
    {
        SetValue(key.ToString(), p);
        
    }

    internal static void SetValue(string key, int p)
    {
        if (dic.ContainsKey(key))
        {
            dic[key] = p;
        }
        else
        {
            dic.Add(key, p);
        }

        // Fires after every SetValue, even when the value did not change.
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.OptionChange);
    }
}
