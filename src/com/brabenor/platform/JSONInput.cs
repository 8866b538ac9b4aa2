/*
 * Builds the request dictionaries that are serialized to JSON and passed to the native plugin.
 */
namespace com.brabenor.platform
{
    using MiniJSON;
    using System;
    using System.Collections;

    public static class JSONInput
    {

        /// <summary>
        /// Enum keys are stored under their member name, for example InputKey.Order_ID becomes
        /// "Order_ID".
        /// </summary>
        public static void Add(IDictionary dic, Enum key, object value)
        {
            Add(dic, key.ToString(), value);
        }

        /// <summary>
        /// Overwrites an existing key instead of throwing, which lets callers set Platform again on
        /// a dictionary that was passed in.
        /// </summary>
        public static void Add(IDictionary dic, string key, object value)
        {
            if (dic.Contains(key))
            {
                dic[key] = value;
            }
            else
            {
                dic.Add(key, value);
            }
        }

        public static string GetText(IDictionary dic)
        {
            return Json.Serialize(dic);
        }

    }
}
