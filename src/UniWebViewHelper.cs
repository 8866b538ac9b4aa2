using UnityEngine;

public class UniWebViewHelper
{

    public static int screenHeight
    {
        get { return Screen.height; }
    }
    public static int screenWidth
    {
        get { return Screen.width; }
    }
    public static string streamingAssetURLForPath(string path)
    {
        // Android serves streaming assets from inside the APK under this scheme.
        return "file:///android_asset/" + path;
    }
}
