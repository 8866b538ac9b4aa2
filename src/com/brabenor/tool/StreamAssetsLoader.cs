using UnityEngine;
using System;
using System.Collections;
using System.IO;

namespace com.brabenor.tool
{
    /// <summary>
    /// Reads a StreamingAssets file through WWW (on Android the folder is inside the package) and
    /// hands its bytes to the callback, or null when it can't be read.
    /// </summary>
    public class StreamAssetsLoader : MonoBehaviour
    {
        public static string GetStreamingAssetsPath(string path)
        {
            string root = Application.streamingAssetsPath;
            if (root.Contains("://"))
            {
                return root + "/" + path;
            }
            return "file://" + Path.Combine(root, path);
        }

        public void RequestSource(string path, Action<byte[]> over)
        {
            StartCoroutine(Load(GetStreamingAssetsPath(path), over));
        }

        IEnumerator Load(string url, Action<byte[]> over)
        {
            WWW www = new WWW(url);
            yield return www;
            over(string.IsNullOrEmpty(www.error) ? www.bytes : null);
        }
    }
}
