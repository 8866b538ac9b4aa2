/*
 * Parses a '#'-separated list of "key:value" pairs into version, url and force_update; unknown
 * keys and pieces without a colon are ignored.
 */
using UnityEngine;

public class VersionData 
{
    public string url;
    public bool force_update;
    public string version;

    public VersionData(string dictionary)
    {
        string[] obj = dictionary.Split('#');
        for (int i = 0; i < obj.Length; i++)
        {
            // Only the first colon splits, so "url:a:b" sets url to "a:b". "onoff:1" sets
            // force_update true and any other value sets it false; a repeated key keeps its last
            // value.
            int split_index = obj[i].IndexOf(':');

            if (split_index >= 0)
            {
                string key = obj[i].Substring(0, split_index);
                string value = obj[i].Substring(split_index + 1);
                if (key == "version")
                {
                    this.version = value;
                }
                if (key == "url")
                {
                    this.url = value;
                }
                if (key == "onoff")
                {
                    this.force_update = (value == "1");
                }
            }

        }
    }
}
