/*
 * Holds platform settings as a string-to-object dictionary that the factory and every platform
 * instance read by key; one constructor copies from a Config, the other adopts a dictionary
 * directly.
 */
using System;
using System.Collections.Generic;
using com.brabenor.tool;

namespace com.brabenor.platform
{
    class PlatformConfig
    {
        private Dictionary<string, object> dic_config;
        public PlatformConfig(Config config)
        {
            dic_config = new Dictionary<string, object>();
            Dictionary<string, string> dic = config.GetDictionary();
            foreach (var pair in dic)
            {
                dic_config.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Keeps the caller's dictionary object itself, so later changes the caller makes are seen
        /// here.
        /// </summary>
        public PlatformConfig(Dictionary<string, object> dic)
        {
            dic_config = dic;
        }

        internal Platform GetPlatform()
        {
            Platform pf = (Platform)System.Enum.Parse(typeof(Platform), (string)dic_config["Platform"]);
            
            return pf;
        }

        internal string GetValue(string p)
        {
            // The indexer throws KeyNotFoundException for a missing key, and the cast fails for a
            // value that is not a string.
            return (string)dic_config[p];
        }

        internal Dictionary<string, object> GetDictionary()
        {
            return dic_config;
        }
    }
}
