/*
 * Reads JSON replies from the native plugin into dictionaries and pulls typed values out by key.
 */
namespace com.brabenor.platform
{
    using com.brabenor.tool;
    using MiniJSON;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public static class JSONOutput
    {

        /// <summary>
        /// Null or empty input gives an empty dictionary. JSON whose top level is not an object
        /// gives null, because of the as cast.
        /// </summary>
        public static Dictionary<string, object> Parse(string json)
        {
            TestTool.Log("JSONOutput:" + json);
            Dictionary<string, object> dic ;
            if (string.IsNullOrEmpty(json))
            {
                dic = new Dictionary<string, object>();
            }
            else
            {
                dic = Json.Deserialize(json) as Dictionary<string, object>;
            }
            return dic;
        }

        public static T Get<T>(IDictionary dic, Enum key)
        {
            return Get<T>(dic, key.ToString());
        }

        public static T Get<T>(IDictionary dic, string key)
        {
            return CollectionTool.GetValue<T>(dic, key);
        }

        /// <summary>
        /// A flag counts as set only when its integer value is exactly 1, the same value as
        /// PlatformValue.CONFIG_TURE.
        /// </summary>
        public static bool HasFlag(IDictionary dic, OutputKey key)
        {
            int num = Get<int>(dic, key);
            return num == 1;
        }
    }
}
