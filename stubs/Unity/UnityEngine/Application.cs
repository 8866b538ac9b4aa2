// Stand-in for UnityEngine's static services: Application (a player on Android, not the editor),
// Time (from the stand-in's frame loop), Screen (1280x720), SystemInfo, Input (keys come from the
// typed commands), Debug (to the console) and PlayerPrefs (in memory).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public enum ThreadPriority
    {
        Low,
        BelowNormal,
        Normal,
        High
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isMobilePlatform
        {
            get { return true; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static string version
        {
            get { return Engine.Version; }
        }

        public static string productName
        {
            get { return "wolf"; }
        }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Engine.PersistentDataPath);
                return Engine.PersistentDataPath;
            }
        }

        public static string temporaryCachePath
        {
            // Unity gives a separate cache folder here; this stub returns the persistent data
            // folder, so cache files and saved data share one directory.
            get { return persistentDataPath; }
        }

        public static string streamingAssetsPath
        {
            get { return Engine.StreamingAssetsPath; }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static bool runInBackground { get; set; }

        public static int targetFrameRate { get; set; } = -1;

        public static ThreadPriority backgroundLoadingPriority { get; set; }

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string loadedLevelName { get; private set; } = "";

        internal static void Reset()
        {
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
            targetFrameRate = -1;
            runInBackground = false;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            loadedLevelName = "";
        }

        /// <summary>Ends the frame loop; every object is then destroyed.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.quit_requested = true;
        }

        public static void OpenURL(string url)
        {
            // Only logs the address; unlike Unity, no browser or other app is opened.
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>Levels are not written: the load completes on the next frame and changes nothing.</summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            Debug.Log("Application.LoadLevelAsync: " + name);
            loadedLevelName = name;
            return new AsyncOperation { done_frame = Engine.frame_count + 1 };
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            return LoadLevelAsync(index.ToString());
        }

        public static void LoadLevel(string name)
        {
            LoadLevelAsync(name);
        }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
            if (Engine.IsMainThread)
            {
                logMessageReceived?.Invoke(condition, stackTrace, type);
            }
        }
    }

    public static class Time
    {
        public static float time
        {
            get { return Engine.time; }
        }

        public static float deltaTime
        {
            get { return Engine.delta_time * timeScale; }
        }

        public static float unscaledDeltaTime
        {
            get { return Engine.delta_time; }
        }

        public static float smoothDeltaTime
        {
            // Unity smooths this over recent frames; the stub returns the raw frame delta,
            // unscaled by timeScale.
            get { return Engine.delta_time; }
        }

        public static float unscaledTime
        {
            get { return Engine.time; }
        }

        public static float timeSinceLevelLoad
        {
            // Unity restarts this count when a level loads; here it is the total frame-loop time,
            // and LoadLevelAsync does not reset it.
            get { return Engine.time; }
        }

        public static float realtimeSinceStartup
        {
            get { return Engine.Realtime; }
        }

        public static int frameCount
        {
            get { return Engine.frame_count; }
        }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float maximumDeltaTime { get; set; } = 0.3333f;
    }

    public enum ScreenOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        AutoRotation
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }

        public static float dpi
        {
            get { return 320; }
        }

        public static int sleepTimeout { get; set; }

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static bool fullScreen { get; set; } = true;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = 1280, height = 720, refreshRate = 60 }; }
        }

        /// <summary>
        /// The arguments are ignored, so Screen.width and height stay 1280 and 720 whatever is
        /// asked.
        /// </summary>
        public static void SetResolution(int w, int h, bool full)
        {
        }
    }

    public static class SystemInfo
    {
        /// <summary>Stable for this machine and user.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        public static string deviceModel
        {
            get { return "stand-in"; }
        }

        public static string deviceName
        {
            get { return Environment.MachineName; }
        }

        public static string operatingSystem
        {
            get { return "Android OS (stand-in)"; }
        }

        public static int systemMemorySize
        {
            get { return 4096; }
        }

        public static string graphicsDeviceName
        {
            get { return "none"; }
        }
    }

    public static class Debug
    {
        static readonly object console = new object();

        public static bool isDebugBuild
        {
            get { return true; }
        }

        static void Write(string prefix, object message, LogType type, string stack)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (console)
            {
                Console.WriteLine(prefix + text);
            }
            Application.Log(text, stack ?? "", type);
        }

        public static void Log(object message)
        {
            Write("", message, LogType.Log, null);
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message, LogType.Warning, null);
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message, LogType.Error, Environment.StackTrace);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Write("Exception: ", exception, LogType.Exception, exception.StackTrace);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write("Assert: ", "Assertion failed", LogType.Assert, Environment.StackTrace);
            }
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static void SetString(string key, string value) { prefs[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out object v) ? (string)v : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        /// <summary>
        /// A key stored with another type makes these casts throw InvalidCastException, where Unity
        /// returns the default value; for example, SetString("k", "1") followed by GetInt("k")
        /// throws here.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) ? (int)v : defaultValue; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static float GetFloat(string key, float defaultValue = 0) { return prefs.TryGetValue(key, out object v) ? (float)v : defaultValue; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { prefs.Remove(key); }
        public static void DeleteAll() { prefs.Clear(); }
        /// <summary>
        /// Unity writes the preferences to disk here; the stub keeps them only in memory, so
        /// nothing outlives the process.
        /// </summary>
        public static void Save() { }
    }
}
