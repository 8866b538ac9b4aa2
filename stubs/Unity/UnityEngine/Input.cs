// Stand-in for UnityEngine.Input: there is no keyboard or touch screen; a key pressed by a typed
// command (`key Escape`) is down for one frame. The location service is off, as on a phone whose
// user has not turned it on.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum LocationServiceStatus
    {
        Stopped,
        Initializing,
        Running,
        Failed
    }

    public struct LocationInfo
    {
        public float latitude;
        public float longitude;
        public float altitude;
        public double timestamp;
    }

    public class LocationService
    {
        public bool isEnabledByUser
        {
            get { return false; }
        }

        public LocationServiceStatus status { get; private set; }

        public LocationInfo lastData
        {
            get { return new LocationInfo(); }
        }

        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters)
        {
            status = LocationServiceStatus.Failed;
        }

        public void Start()
        {
            Start(10f, 10f);
        }

        public void Stop()
        {
            status = LocationServiceStatus.Stopped;
        }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly LocationService location_service = new LocationService();

        /// <summary>Presses a key: it is down during the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            lock (pending)
            {
                pending.Add(key);
            }
        }

        internal static void BeginFrame()
        {
            lock (pending)
            {
                down.UnionWith(pending);
                pending.Clear();
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
        }

        internal static void Reset()
        {
            lock (pending)
            {
                pending.Clear();
            }
            down.Clear();
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        /// <summary>
        /// True in the same single frame as GetKeyDown, since both read the same set of keys,
        /// whereas Unity reports a key up only in the frame it is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return down.Contains(key);
        }

        /// <summary>
        /// All three mouse-button queries give false and mousePosition gives zero in this stub,
        /// whereas Unity reports the real mouse.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static int touchCount
        {
            get { return 0; }
        }

        public static bool multiTouchEnabled { get; set; }

        public static LocationService location
        {
            get { return location_service; }
        }

        public static Vector3 acceleration
        {
            get { return Vector3.zero; }
        }
    }
}
