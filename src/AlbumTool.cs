/*
 * Wraps a Java album picker for Unity. Init and ShowAlbum forward to the nested Android class,
 * which obtains the picker from the Java class's static GetInstance on first use and caches it, so
 * every later call reaches the same Java object. Init hands it the current Unity activity plus the
 * receiver object name, method name and file name; ShowAlbum then opens the picker on that object.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public static class AlbumTool
{
    public static void Init(string strObjectName, string strFuncName, string strFileName)
    {
        Android.Init(strObjectName, strFuncName, strFileName);
    }

    public static void ShowAlbum()
    {
        Android.Show();
    }

    private static class Android
    {
        private static AndroidJavaObject java_object;

        /// <summary>
        /// Lazy, with no locking; a null cache triggers a fresh GetInstance lookup.
        /// </summary>
        private static AndroidJavaObject GetJavaObject()
        {
            if (java_object == null)
            {
                AndroidJavaClass class1 = new AndroidJavaClass("com.brabenor.album.AlbumPick");
                java_object = class1.CallStatic<AndroidJavaObject>("GetInstance", new object[0]);
            }
            return java_object;
        }

        internal static void Init(string strObjectName, string strFuncName, string strFileName)
        {
            AndroidJavaClass class1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = class1.GetStatic<AndroidJavaObject>("currentActivity");
            // Arguments are matched positionally, so their order must follow the Java Init
            // parameters.
            GetJavaObject().Call("Init", new object[] { activity, strObjectName, strFuncName, strFileName });
        }

        internal static void Show()
        {
            GetJavaObject().Call("ShowAlbum", new object[0]);
        }
    }

    private static class IOS
    {
        /// <summary>
        /// "__Internal" resolves the symbol from the app's own statically linked binary.
        /// </summary>
        [DllImport("__Internal", EntryPoint="_AlbumInit")]
        private static extern void _AlbumInit(string strObjectName, string strFuncName, string strFileName);
        [DllImport("__Internal", EntryPoint="_AlbumShow")]
        private static extern void _AlbumShow();

        internal static void Init(string strObjectName, string strFuncName, string strFileName)
        {
            _AlbumInit(strObjectName, strFuncName, strFileName);
        }

        internal static void Show()
        {
            _AlbumShow();
        }
    }
}
