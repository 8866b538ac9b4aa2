/*
 * Forwards each platform request from Unity scripts to one Java object on Android, passing a
 * string argument and, for PayPrepare, GetUserData and GetPlatformConfig, returning the Java
 * method's string result. The public methods pass straight to the nested Android class, which
 * keeps that Java object in a static field shared by every call. InitApp creates the object and
 * must run before any other method, since every other call uses the stored object.
 */
using UnityEngine;

namespace com.brabenor.platform
{
    public static class PlatformPlugin
    {
        /// <summary>
        /// Logs the payload before handing it on, so initialisation shows in the Unity log even if
        /// the Java side then fails.
        /// </summary>
        public static void InitApp(string jt, string classname, string gameobject)
        {
            UnityEngine.Debug.Log("Platform Init:" + jt);
            Android.InitApp(jt, classname, gameobject);
        }
        public static void Pay(string jt)
        {
            Android.Pay(jt);
        }

        public static void Login(string jt)
        {
            Android.Login(jt);
        }

        public static void Logout(string jt)
        {
            Android.Logout(jt);
        }

        public static void Exit(string jt)
        {
            Android.Exit(jt);
        }

        public static string PayPrepare(string jt)
        {
            return Android.PayPrepare(jt);
        }

        public static void SetUserData(string jt)
        {
            Android.SetUserData(jt);
        }

        public static string GetUserData(string jt)
        {
            return Android.GetUserData(jt);
        }

        public static void Event(string jt)
        {
            Android.Event(jt);
        }

        /// <summary>
        /// Calls the Java method named GetConfig with no arguments, not a method named
        /// GetPlatformConfig.
        /// </summary>
        public static string GetPlatformConfig()
        {
            return Android.GetPlatformConfig();
        }

        public static void MoreGame(string jt)
        {
            Android.MoreGame(jt);
        }

        public static void Quit(string jt)
        {
            Android.Quit(jt);
        }

        static class Android
        {
            /// <summary>
            /// Stays null until InitApp runs; any other call made before then throws
            /// NullReferenceException when it dereferences this field.
            /// </summary>
            static AndroidJavaObject platform = null;
            static string log;

            /// <summary>
            /// The class name matters only on the first call; a later call with a different name
            /// still returns the object built first.
            /// </summary>
            static AndroidJavaObject InitPlatform(string classname)
            {
                if (platform == null)
                {
                    platform = new AndroidJavaObject(classname);
                }
                return platform;
            }

            static AndroidJavaObject GetPlatform()
            {
                return platform;
            }

            public static string GetLog()
            {
                return log;
            }


            public static void InitApp(string json, string classname, string gameobject)
            {
                AndroidJavaObject jo = InitPlatform(classname);
                // The current activity comes from UnityPlayer's static currentActivity field and
                // is passed to the Java InitApp along with the JSON and the game object name.
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("InitApp", activity, json, gameobject);
            }

            public static string PayPrepare(string json)
            {
                AndroidJavaObject jo = GetPlatform();
                return jo.Call<string>("PayPrepare", json);
            }

            /// <summary>
            /// Uses the field directly with no null check, so it needs InitApp to have run first.
            /// </summary>
            public static void Login(string str)
            {
                platform.Call("Login", str);
            }

            public static void Logout(string str)
            {
                platform.Call("Logout", str);
            }
            public static void Pay(string str)
            {
                AndroidJavaObject jo = GetPlatform();
                jo.Call("Pay", str);
            }

            public static void Exit(string str)
            {
                platform.Call("Exit", str);
            }

            public static void SetUserData(string str)
            {
                platform.Call("SetUserData", str);
            }

            public static void MoreGame(string str)
            {
                platform.Call("MoreGame", str);
            }

            public static void Quit(string str)
            {
                platform.Call("Quit", str);
            }

            public static string GetUserData(string str)
            {
                return platform.Call<string>("GetUserData", str);
            }

            public static string GetPlatformConfig()
            {
                return platform.Call<string>("GetConfig");
            }

            public static void Event(string str)
            {
                platform.Call("Event", str);
            }

        }
    }
}
