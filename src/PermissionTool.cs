/*
 * Asks an Android-side permission object for GPS or microphone access and turns the int it returns
 * into the matching enum. The Java object is built once from the current activity and cached in a
 * static field, so later requests reuse it.
 */
using UnityEngine;
/// <summary>
/// 权限检测
/// </summary>
public static class PermissionTool
{

    /// <summary>
    /// GPS权限检测结果
    /// </summary>
    public enum GPSState
    {
        ERROR = -1,
        ENABLE_ALWAYS = 1,
        ENABLE_USE = 2,
        DISABLE = 3,
        DENIED = 4,
        NOTDETERMINED = 5,
        RESTRICTED = 6,
    }

    /// <summary>
    /// 麦克风权限检测结果
    /// </summary>
    public enum MICState
    {
        ERROR = -1,
        ENABLE = 1,
        DENIED = 2,
        NOTDETERMINED = 3,
        RESTRICTED = 4,
    }

    /// <summary>
    /// 网络状态检测结果
    /// </summary>
    public enum NetState
    {
        ERROR = -1,
        RESTRICTED = 1,
        NOTRESTRICTED = 2,
        DISABLE = 3,
        UNKNOW = 4,
    }

    private static AndroidJavaObject permission = null;

    private static AndroidJavaObject GetPermission()
    {
        if (permission == null)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            permission = new AndroidJavaObject("com.brabenor.permission.Permission", jo);
        }
        return permission;
    }

    // 申请GPS权限
    public static GPSState RequestGPS()
    {
        AndroidJavaObject java_class = GetPermission();
        // The cast does not check the value, so an int outside GPSState still comes back as an
        // undefined enum value.
        return (GPSState)java_class.Call<int>("RequestGPS");
    }

    // 申请麦克风权限
    public static MICState RequestMicrophone()
    {
        AndroidJavaObject java_class = GetPermission();
        return (MICState)java_class.Call<int>("RequestMicrophone");
    }
}
