using UnityEngine;
using System.Collections.Generic;

namespace com.brabenor.tool
{
    /// <summary>
    /// Debug log filtered by tag: a tag writes only after SetTag turned it on. Log(msg) uses the
    /// "default" tag. The socket threads call it too, so the tag table is locked.
    /// </summary>
    public static class TestTool
    {
        public const string Tag_Default = "default";
        static readonly Dictionary<string, bool> tags = new Dictionary<string, bool>();

        public static void SetTag(string tag, bool on)
        {
            lock (tags)
            {
                tags[tag] = on;
            }
        }

        static bool IsOn(string tag)
        {
            lock (tags)
            {
                bool on;
                return tags.TryGetValue(tag, out on) && on;
            }
        }

        public static void Log(string msg)
        {
            Log(Tag_Default, msg);
        }

        public static void Log(string tag, string msg)
        {
            if (IsOn(tag))
            {
                Debug.Log("[" + tag + "] " + msg);
            }
        }

        public static void LogWarning(string tag, string msg)
        {
            if (IsOn(tag))
            {
                Debug.LogWarning("[" + tag + "] " + msg);
            }
        }
    }
}
