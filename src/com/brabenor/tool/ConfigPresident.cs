/*
 * Keeps string settings read from a text file of key=value lines and writes them back. The
 * constructor parses the file once into a dictionary, and GetValue and SetValue work only on that
 * in-memory copy. Nothing reaches disk until Save rewrites the whole file.
 */
using UnityEngine;
using com.brabenor.tool;
using System.Collections.Generic;
using System.IO;

namespace com.brabenor.tool {
    public class ConfigPresident {
        Dictionary<string, string> dic;
        string file;

        public ConfigPresident(string file) {
            this.file = file;
            dic = new Dictionary<string, string>();

            string txt = FileAccess.ReadFileString(file);
            // A missing or empty file leaves the dictionary empty rather than failing.
            if (string.IsNullOrEmpty(txt)) {
                return;
            }
            StringReader reader = new StringReader(txt);
            string line;
            while ((line = reader.ReadLine()) != null) {
                if (string.IsNullOrEmpty(line)) {
                    continue;
                }
                line.Split('=');
                // Splitting at the first '=' lets a value contain more '=' signs: "name = a=b"
                // gives key "name" and value "a=b". Keys must be unique in the file, since Add
                // rejects a repeat.
                int index = line.IndexOf('=');
                string key = line.Substring(0, index);
                string value = line.Substring(index + 1, line.Length - index - 1);
                dic.Add(key.Trim(), value.Trim());
            }
        }

        public string GetValue(string key) {
            if (dic.ContainsKey(key)) {
                return dic[key];
            }
            return "";
        }

        public void SetValue(string key, string value) {
            if (dic.ContainsKey(key)) {
                dic[key] = value;
                return;
            }
            dic.Add(key, value);
        }

        public void Save() {
            string txt = "";
            foreach (var item in dic) {
                txt += item.Key + "=" + item.Value + "\n";
            }
            FileAccess.WriteFileString(file, txt);
        }
    }
}
