using System.Collections;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Init must run first; Share uses the instance that Init creates.
/// </summary>
public static class WeixinShare
{

    // Sent as OPERATE: what is shared.
    public enum SHARE_TYPE
    {
        Text,
        Image,
        Url
    }

    // Sent as Share_Type: the WeChat scene, a chat (Session) or the moments feed (Friends).
    public enum SHARE_WECHAT_TYPE
    {
        Session,
        Friends
    }

    private static AndroidJavaObject weixin_share;

    public static void Init(string app_id)
    {
        // Later calls, even with a different app id, keep the first instance.
        if (weixin_share == null)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            weixin_share = new AndroidJavaObject("com.brabenor.share.WeixinShare", jo, app_id);
        }
    }

    public static void Share(IDictionary dic)
    {
        // The dictionary is serialized to JSON for the native side.
        string json = Json.Serialize(dic);
        weixin_share.Call("Share", json);
    }
}
