/*
 * Builds a string table from key=value lines, read from a Resources text asset or from a string,
 * and answers lookups with an empty string for missing keys. The constructor is private, so
 * instances come only from the factory methods.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

namespace com.brabenor.tool
{
    public class Config
    {
        private Dictionary<string, string> dic;

        private Config()
        {
            dic = new Dictionary<string, string>();
        }

        public static Config CreateConfigWithFile(string file)
        {
            TextAsset asset = Resources.Load<TextAsset>(file);
            return CreateConfigWithAsset(asset);
        }

        public static Config CreateConfigWithText(string text)
        {
            Config con = new Config();
            con.ReadText(text);
            return con;
        }

        public static Config CreateConfigWithAsset(TextAsset asset)
        {
            return CreateConfigWithText(asset.text);
        }

        public void ReadText(string res)
        {
            // Null or empty text returns early and leaves any earlier entries in place.
            if (string.IsNullOrEmpty(res))
            {
                return;
            }
            dic.Clear();
            StringReader stringreader = new StringReader(res);
            string s;
            // Reading stops at the first empty line. Each line splits at its first '=', so 'a =
            // b=c' gives key a with value b=c after trimming. A line without '=' makes Substring
            // throw, and a repeated key makes Add throw.
            while (!string.IsNullOrEmpty(s = stringreader.ReadLine()))
            {
                int index = s.IndexOf('=');
                string key = s.Substring(0, index);
                string value = s.Substring(index + 1, s.Length - index - 1);
                dic.Add(key.Trim(), value.Trim());
            }
        }

        public string GetValue(string key)
        {
            if (dic.ContainsKey(key))
            {
                return dic[key];
            }
            return "";
        }

        /// <summary>
        /// Returns the live table, so changes made by the caller show in later GetValue calls.
        /// </summary>
        public Dictionary<string ,string> GetDictionary()
        {
            return dic;
        }
    }
}
