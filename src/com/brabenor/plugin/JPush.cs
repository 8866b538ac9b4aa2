/*
 * Schedules local notifications through an Android push plugin, from definitions in a text
 * resource. Init loads the list, initialises the Java side with the current activity, then applies
 * the start flags; OnResume, OnPause and OnDestroy apply their own flags. At each event, entries
 * with the matching remove flag are cancelled first, then entries with the matching add flag are
 * scheduled, so an entry flagged for both is cancelled and scheduled anew. Before Init the list is
 * null, so these events do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace com.brabenor.plugin
{
    public static class JPush
    {

        /// <summary>
        /// Null until LoadLoacalNotification first runs; later loads clear and refill it.
        /// </summary>
        private static List<LocalPush> list_lp;

        public static void Init()
        {
            LoadLoacalNotification();
            Android.Init();
            RemoveLocalNotificationWithType(LocalPush.LifeFlag.RemoveOnStart);
            AddLocalNotificationWithType(LocalPush.LifeFlag.AddOnStart);
        }

        public static void SetAlias(string alias)
        {
            Android.SetAlias(alias);
        }

        public static void OnResume()
        {
            RemoveLocalNotificationWithType(LocalPush.LifeFlag.RemoveOnResume);
            AddLocalNotificationWithType(LocalPush.LifeFlag.AddOnResume);
        }

        public static void OnPause()
        {
            RemoveLocalNotificationWithType(LocalPush.LifeFlag.RemoveOnBackground);
            AddLocalNotificationWithType(LocalPush.LifeFlag.AddOnBackground);
        }

        public static void OnDestroy()
        {
            RemoveLocalNotificationWithType(LocalPush.LifeFlag.RemoveOnDestory);
            AddLocalNotificationWithType(LocalPush.LifeFlag.AddOnDestroy);
        }

        private const string PREFIX_SPLIT = "^";

        // 加载LocalPush
        public static void LoadLoacalNotification()
        {
            if (list_lp == null)
            {
                list_lp = new List<LocalPush>();
            }
            else
            {
                list_lp.Clear();
            }

            TextAsset text_asset = Resources.Load<TextAsset>("Data/config_push");
            if (text_asset != null)
            {

                StringReader reader = new StringReader(text_asset.text);
                string line = null;
                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                {
                    list_lp.Add(new LocalPush(line.Split(PREFIX_SPLIT[0])));
                }
            }
        }

        // 添加生命周期按指定类型触发的LocalPush
        private static void AddLocalNotificationWithType(LocalPush.LifeFlag flag)
        {
            if (list_lp == null)
            {
                return;
            }
            for (int i = 0; i < list_lp.Count; i++)
            {
                LocalPush push = list_lp[i];
                // Tests single bits: an entry whose life is "AddOnStart|RemoveOnResume" (2 | 128 =
                // 130) matches only the AddOnStart and RemoveOnResume events.
                if ((push.life & flag) != 0)
                {
                    AddLocalNotification(push);
                }
            }
        }

        // 删除生命周期按指定类型触发的LocalPush
        private static void RemoveLocalNotificationWithType(LocalPush.LifeFlag flag)
        {
            if (list_lp == null)
            {
                return;
            }
            for (int i = 0; i < list_lp.Count; i++)
            {
                LocalPush push = list_lp[i];
                if ((push.life & flag) != 0)
                {
                    RemoveLocalNotification(push);
                }
            }
        }

        // 添加LocalPush
        static void AddLocalNotification(LocalPush push)
        {
            // For Timing, push.time is a time of day: only its hours and minutes are kept, seconds
            // become zero, and a time not after now moves to the next day, so at 22:30 "08:00"
            // fires at 08:00 tomorrow. For Delayed, push.time is an offset added to now, so
            // "00:30" at 22:30 gives 23:00 with the current seconds. DateTime.Now is local time.
            DateTime current = DateTime.Now;
            TimeSpan time_span = TimeSpan.Parse(push.time);
            DateTime time;
            if (push.time_type == LocalPush.TimeType.Timing)
            {
                int year = current.Year;
                int month = current.Month;
                int day = current.Day;
                int hour = time_span.Hours;
                int minute = time_span.Minutes;
                time = new DateTime(year, month, day, hour, minute, 0);
                if (time <= current)
                {
                    time = time.AddDays(1);
                }
            }
            else
            {
                time = current + time_span;
            }

            AddLocalNotification(push.notification_id, push.builder_id, push.title, push.content, time);
        }

        // 添加LocalPush
        public static void AddLocalNotification(long notification_id, long builder_id, string title, string content, DateTime time)
        {
            // The Java side receives the local date and time as six separate ints.
            Android.AddLocalNotification(notification_id, builder_id, title, content, time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
        }

        // 删除LocalPush
        static void RemoveLocalNotification(LocalPush push)
        {
            Android.RemoveLocalNotification(push.notification_id);
        }

        // 清空全部LocalPush
        public static void ClearLocalNotifications()
        {
            Android.ClearLocalNotifications();
        }

        /// <summary>
        /// 获得极光推送注册id
        /// </summary>
        /// <returns></returns>
        public static string GetRegistrationID()
        {
            return Android.GetRegistrationID();
        }

        /// <summary>
        /// One parsed line of config_push, with fields in this order: notification id, builder id,
        /// title, content, TimeType name, time, and '|'-separated LifeFlag names.
        /// </summary>
        private class LocalPush
        {

            // 通知的ID  用来区分推送的
            public long notification_id;

            // 通知的展示样式
            public long builder_id;

            // 推送的标题
            public string title;

            // 推送的内容
            public string content;

            // 推送的时间类型
            public TimeType time_type;

            // 推送的具体时间
            public string time;

            // 生命周期的标记
            public LifeFlag life;

            /// <summary>
            /// Needs at least seven fields, since fewer throw IndexOutOfRangeException. Non-numeric
            /// ids or unknown enum names throw too, which aborts the whole load. Enum.Parse is
            /// case-sensitive and also accepts numeric strings.
            /// </summary>
            public LocalPush(string[] ps)
            {
                notification_id = long.Parse(ps[0]);
                builder_id = long.Parse(ps[1]);
                title = ps[2];
                content = ps[3];
                time_type = (TimeType)Enum.Parse(typeof(TimeType), ps[4]);
                time = ps[5];
                string[] life_flags = ps[6].Split('|');
                for (int i = 0; i < life_flags.Length; i++)
                {
                    life |= (LifeFlag)Enum.Parse(typeof(LifeFlag), life_flags[i]);
                }
            }

            /// <summary>
            /// Each value is a separate bit so flags can be combined; bit 0 is unused, and None
            /// matches no event.
            /// </summary>
            public enum LifeFlag
            {
                None = 0x00000000,
                AddOnStart = 1 << 1,
                AddOnBackground = 1 << 2,
                AddOnResume = 1 << 3,
                AddOnDestroy = 1 << 4,
                RemoveOnStart = 1 << 5,
                RemoveOnBackground = 1 << 6,
                RemoveOnResume = 1 << 7,
                RemoveOnDestory = 1 << 8,
            }

            public enum TimeType
            {
                Timing = 0,
                Delayed = 1,
            }
        }

        /// <summary>
        /// Thin bridge to the Java push class: each public method calls the static Java method of
        /// the same name, with the class looked up once and cached.
        /// </summary>
        private class Android
        {
            static AndroidJavaClass klass;

            static AndroidJavaClass GetJavaClass()
            {
                if (klass == null)
                {
                    klass = new AndroidJavaClass("com.brabenor.push.JPush");
                }
                return klass;
            }


            public static void Init()
            {
                AndroidJavaClass java_klass = GetJavaClass();
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                java_klass.CallStatic("Init", jo);
            }

            public static string GetRegistrationID()
            {
                AndroidJavaClass java_klass = GetJavaClass();
                return java_klass.CallStatic<string>("GetRegistrationID");
            }

            public static void SetAlias(string alias)
            {
                AndroidJavaClass java_klass = GetJavaClass();
                java_klass.CallStatic("SetAlias", alias);
            }

            public static void AddLocalNotification(long notification_id, long builder_id
              , string title, string content, int year, int month, int day, int hour, int minute, int second)
            {
                AndroidJavaClass java_klass = GetJavaClass();
                java_klass.CallStatic("AddLocalNotification", notification_id, builder_id
                  , title, content, year, month, day, hour, minute, second);
            }

            public static void RemoveLocalNotification(long notification_id)
            {
                AndroidJavaClass java_klass = GetJavaClass();
                java_klass.CallStatic("RemoveLocalNotification", notification_id);
            }

            public static void ClearLocalNotifications()
            {
                AndroidJavaClass java_klass = GetJavaClass();
                java_klass.CallStatic("ClearLocalNotifications");
            }
        }
    }

}
