// Stand-ins for the project's other Java plug-ins (com.brabenor.push.JPush, .share.WeixinShare,
// .url.URLRecieve, .album.AlbumPick, .battery.BatterySniper, .permission.Permission,
// .apk.ApkInterface). There is no phone behind them: each keeps what it was given and logs it, so a
// run can read it.
using System.Collections.Generic;
using UnityEngine;

namespace JavaStandIn
{
    /// <summary>Local notifications: id → the notification, while it is scheduled.</summary>
    [JavaClass("com.brabenor.push.JPush")]
    public static class JPushPlugin
    {
        public static readonly Dictionary<long, string> Scheduled = new Dictionary<long, string>();
        public static readonly List<string> Calls = new List<string>();

        static void Keep(string call)
        {
            Calls.Add(call);
            Debug.Log("[java] JPush." + call);
        }

        public static void Init(object activity)
        {
            Keep("Init");
        }

        public static void SetAlias(string alias)
        {
            Keep("SetAlias " + alias);
        }

        public static string GetRegistrationID()
        {
            return "";
        }

        /// <summary>
        /// Nothing is ever shown at the given time: the text only waits in Scheduled under its id,
        /// a second call with the same id replaces it, and builder is ignored.
        /// </summary>
        public static void AddLocalNotification(long id, long builder, string title, string content, int year, int month, int day, int hour, int minute, int second)
        {
            string when = string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}", year, month, day, hour, minute, second);
            Scheduled[id] = title + "|" + content + "|" + when;
            Keep("AddLocalNotification " + id + " " + Scheduled[id]);
        }

        public static void RemoveLocalNotification(long id)
        {
            Scheduled.Remove(id);
            Keep("RemoveLocalNotification " + id);
        }

        public static void ClearLocalNotifications()
        {
            Scheduled.Clear();
            Keep("ClearLocalNotifications");
        }
    }

    [JavaClass("com.brabenor.share.WeixinShare")]
    public sealed class WeixinSharePlugin
    {
        public static readonly List<string> Shares = new List<string>();
        public readonly string AppId;

        public WeixinSharePlugin(object activity, string app_id)
        {
            AppId = app_id;
            Debug.Log("[java] WeixinShare " + app_id);
        }

        /// <summary>
        /// Nothing is sent and no answer comes back to the game; the JSON only lands in Shares.
        /// </summary>
        public void Share(string json)
        {
            Shares.Add(json);
            Debug.Log("[java] WeixinShare.Share " + json);
        }
    }

    /// <summary>
    /// Links that open the app. A link given to Open is sent to the listening object, as the
    /// system does when it starts the app with a link; one that comes before InitRecieve waits.
    /// </summary>
    [JavaClass("com.brabenor.url.URLRecieve")]
    public static class UrlPlugin
    {
        static string listener;
        static readonly List<string> waiting = new List<string>();

        public static void InitRecieve(string gameObject)
        {
            listener = gameObject;
            Debug.Log("[java] URLRecieve.InitRecieve " + gameObject);
            foreach (string link in waiting)
            {
                UnityPlayer.UnitySendMessage(listener, "OnUrl", link);
            }
            waiting.Clear();
        }

        public static void Open(string json)
        {
            if (listener == null)
            {
                waiting.Add(json);
                return;
            }
            UnityPlayer.UnitySendMessage(listener, "OnUrl", json);
        }
    }

    [JavaClass("com.brabenor.album.AlbumPick")]
    public sealed class AlbumPick
    {
        public static readonly AlbumPick Instance = new AlbumPick();
        public readonly List<string> Calls = new List<string>();

        public static AlbumPick GetInstance()
        {
            return Instance;
        }

        public void Init(object activity, string gameObject, string method, string file)
        {
            Calls.Add("Init " + gameObject + " " + method + " " + file);
            Debug.Log("[java] AlbumPick.Init " + gameObject + " " + method + " " + file);
        }

        /// <summary>
        /// No album opens, and no picture is ever sent back to the object and method given to Init.
        /// </summary>
        public void ShowAlbum()
        {
            Calls.Add("ShowAlbum");
            Debug.Log("[java] AlbumPick.ShowAlbum");
        }
    }

    /// <summary>The battery is a device: it reports full.</summary>
    [JavaClass("com.brabenor.battery.BatterySniper")]
    public sealed class BatterySniper
    {
        public BatterySniper(object activity)
        {
        }

        public int GetBatteryLevel()
        {
            return 100;
        }
    }

    /// <summary>Permission requests: each is logged and answered 0.</summary>
    [JavaClass("com.brabenor.permission.Permission")]
    public sealed class Permission
    {
        public Permission(object activity)
        {
        }

        public int RequestGPS()
        {
            Debug.Log("[java] Permission.RequestGPS");
            return 0;
        }

        public int RequestMicrophone()
        {
            Debug.Log("[java] Permission.RequestMicrophone");
            return 0;
        }
    }

    [JavaClass("com.brabenor.apk.ApkInterface")]
    public static class ApkPlugin
    {
        public static readonly List<string> Updates = new List<string>();

        /// <summary>
        /// Nothing is downloaded or installed; the url and file name are only recorded.
        /// </summary>
        public static void UpdateAPK(string url, string file, object activity)
        {
            Updates.Add(url + " " + file);
            Debug.Log("[java] ApkInterface.UpdateAPK " + url + " " + file);
        }
    }
}
