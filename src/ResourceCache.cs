using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Fetches remote resources (head icons, share images) through WWW and keeps them on disk under
/// the asset directory in persistentDataPath, so a second request is read from there. The callback
/// gets the bytes, or null when the fetch fails.
/// </summary>
public class ResourceCache : MonoBehaviour
{
    private string directory = "";

    public void SetAssetDirectory(string dir)
    {
        directory = Path.Combine(Application.persistentDataPath, dir);
        Directory.CreateDirectory(directory);
    }

    public void RequestSource(string url, Action<byte[]> over)
    {
        string file = Path.Combine(directory, GetName(url));
        if (File.Exists(file))
        {
            over(File.ReadAllBytes(file));
            return;
        }
        StartCoroutine(Download(url, file, over));
    }

    private static string GetName(string url)
    {
        byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(url));
        return BitConverter.ToString(hash).Replace("-", "");
    }

    IEnumerator Download(string url, string file, Action<byte[]> over)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            byte[] data = www.bytes;
            File.WriteAllBytes(file, data);
            over(data);
        }
        else
        {
            over(null);
        }
    }
}
