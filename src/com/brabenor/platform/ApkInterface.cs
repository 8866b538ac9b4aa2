/*
 * Starts an APK update on Android by passing the download URL, a fixed local file name and the
 * current activity to a static Java method. The Java class handle is looked up once and cached in
 * klass, while the activity is fetched again on every call.
 */
using UnityEngine;
namespace com.brabenor.platform
{
    public class ApkInterface
    {
        public static void UpdateAPK(string url)
        {
            Debug.Log("Update APK:" + url);
            Android.UpdateAPK(url, "upate.apk");
        }

        public class Android
        {
            static AndroidJavaClass klass;

            static AndroidJavaClass GetJavaClass()
            {
                if (klass == null)
                {
                    klass = new AndroidJavaClass("com.brabenor.apk.ApkInterface");
                }
                return klass;
            }

            public static void UpdateAPK(string url, string file)
            {
                AndroidJavaClass java_klass = GetJavaClass();
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                java_klass.CallStatic("UpdateAPK", url, file, jo);
            }
        }
    }

}
