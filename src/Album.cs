/*
 * Lets a scene pick an album image through a native plugin and get it back as a texture. OpenAlbum
 * stores the caller's delegate and registers this GameObject's name, the handler name and a fixed
 * file name with AlbumTool. When a success result reaches OnAvaterCallBack, a coroutine reads that
 * PNG from persistent data and passes the texture to the stored delegate, then clears it.
 */
using System;
using System.Collections;
using UnityEngine;

public delegate void AlbumCallBack(Texture2D t2d);

public class Album : MonoBehaviour
{
    private string m_LogMessage;
    /// <summary>
    /// Set by OpenAlbum and cleared after LoadTexture; a second OpenAlbum before loading ends
    /// replaces it.
    /// </summary>
    private AlbumCallBack callback;
    private string file_name = "album_image.png";

    public void OpenAlbum(AlbumCallBack callback)
    {
        Debug.Log("OpenAlbum()   callback= " + callback);
        this.callback = callback;
        // The handler is passed by name, so renaming OnAvaterCallBack breaks the reply.
        AlbumTool.Init(base.gameObject.name, "OnAvaterCallBack", file_name);
    }

    private void OnAvaterCallBack(string strResult)
    {
        Debug.Log("OnAvaterCallBack()   strResult= " + strResult);
        this.m_LogMessage = this.m_LogMessage + " - " + strResult;
        // Any other result loads nothing and leaves the callback set.
        if (strResult.Equals(ENUM_AVATAR_RESULT.eResult_Success.ToString()))
        {
            base.StartCoroutine(this.LoadTexture(this.file_name));
        }
    }

    private IEnumerator LoadTexture(string name)
    {
        Debug.Log("LoadTexture   name= " + name);
        string url = "file://" + Application.persistentDataPath + "/" + name;
        using (WWW www = new WWW(url))
        {
            yield return www;
            if (www.error == null)
            {
                if (www.isDone)
                {
                    Debug.Log("www.texture = " + www.texture);
                    if (this.callback != null)
                    {
                        this.callback(www.texture);
                    }
                }
            }
        }
        // Cleared even when the read failed, so each OpenAlbum yields at most one delivery.
        this.callback = null;
    }
}
