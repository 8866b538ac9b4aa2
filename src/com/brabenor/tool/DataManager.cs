/*
 * Holds one process-wide store of values of any type under string keys, shared by every caller
 * through static members. Set replaces any value already stored under the key, and Get hands the
 * lookup to CollectionTool.GetValue.
 */
using UnityEngine;
using System.Collections;
using com.brabenor.tool;
using System.Collections.Generic;

namespace com.brabenor.tool {
    public static class DataManager {
        static IDictionary dic = new Dictionary<string, object>();

        public static void Set(string key, object value) {
            if (dic.Contains(key)) {
                dic[key] = value;
                return;
            }
            dic.Add(key, value);
        }

        public static void Set<T>(string key, T value) {
            Set(key, (object)value);
        }

        public static T Get<T>(string key) {
            return CollectionTool.GetValue<T>(dic, key);
        }
    }
}
