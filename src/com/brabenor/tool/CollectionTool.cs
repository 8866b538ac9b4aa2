/*
 * Static helpers that read untyped dictionaries and lists, returning the type default instead of
 * throwing when a key or index is missing, and format them as text for logging.
 */
using System;
using System.Collections;

namespace com.brabenor.tool
{
    public static class CollectionTool
    {
        public static string Tag = "CollectionTool";
        /// <summary>
        /// A missing key logs the whole dictionary serialized as JSON and returns default(T); a
        /// present key whose value is not a T still throws on the cast.
        /// </summary>
        public static T GetValue<T>(this IDictionary dic ,Object key) 
        {
            if(dic.Contains(key))
            {
                return (T)dic[key];
            }
            TestTool.Log(Tag, string.Format("NotExsit Key={0},In Dic={1}",key ,MiniJSON.Json.Serialize(dic)));
            return default(T);
        }

        /// <summary>
        /// An index outside 0 to Count-1, for example 5 in a three-item list, gives default(T)
        /// rather than an exception.
        /// </summary>
        public static T GetValue<T>(IList list ,int index)
        {
            if (index >= 0 && index < list.Count)
            {
                return (T)list[index];
            }
            else
            {
                return default(T);
            }
        }

        public static string Print(IDictionary dic)
        {
            string result = "";
            foreach(DictionaryEntry item  in dic)
            {
                result += item.Key + ":" + item.Value + "\n";
            }
            return result;
        }

        public static bool IsInList(this IList list ,Object value)
        {
            bool is_in = false;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                // Compares by value, so an equal boxed int or string is found.
                if (Equals(list[i], value))
                {
                    is_in = true;
                    break;
                }
            }
            return is_in;
        }

        /// <summary>
        /// Items are joined as index:value lines with no trailing newline, so a list of a and b
        /// prints 0:a, a newline, then 1:b.
        /// </summary>
        public static string Print(IList list)
        {
            string result = "";
            for(int i = 0; i < list.Count; i ++)
            {
                result += i + ":" + list[i];
                if(i != list.Count - 1)
                {
                    result += "\n";
                }
            }
            return result;
        }
    }
}
