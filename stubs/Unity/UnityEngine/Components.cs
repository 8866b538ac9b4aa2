// Stand-in for UnityEngine's built-in components and scene settings: Camera, renderers, lights,
// Animator/Animation, colliders, IMGUI (GUI, GUIStyle, GUIText), RenderSettings and lightmaps,
// AnimationCurve. They keep the values the code sets; nothing is drawn or simulated, and OnGUI is
// never called (there is no screen).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main
        {
            // Unity returns the first enabled camera tagged MainCamera; this stub returns whatever
            // camera FindObjectOfType finds first, with no tag check.
            get { return Object.FindObjectOfType<Camera>(); }
        }

        public float aspect { get; set; } = 16f / 9f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float orthographicSize { get; set; } = 1f;
        public bool orthographic { get; set; }
        public float fieldOfView { get; set; } = 60f;
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public Color backgroundColor { get; set; }
        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// Unlike Unity, no projection is applied: the camera's position, rotation, field of view
        /// and orthographic size are all ignored, and a point is only shifted by half the 1280x720
        /// screen. For example, world (0, 0, 5) gives screen (640, 360, 5), and ScreenToWorldPoint
        /// undoes the shift exactly.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, p.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z); }
        public Vector3 WorldToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width + 0.5f, p.y / Screen.height + 0.5f, p.z); }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return new Vector3((p.x - 0.5f) * Screen.width, (p.y - 0.5f) * Screen.height, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }

        public void Render()
        {
        }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[] { new Material() };

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Unity's material getter makes a copy for this renderer; here material and sharedMaterial
        /// are the same slot, so changing one changes the other, and replacing materials replaces
        /// the shared array too.
        /// </summary>
        public Material material { get { return shared[0]; } set { shared[0] = value; } }
        public Material sharedMaterial { get { return shared[0]; } set { shared[0] = value; } }
        public Material[] materials { get { return shared; } set { shared = value; } }
        public Material[] sharedMaterials { get { return shared; } set { shared = value; } }
        /// <summary>
        /// Unity reports whether any camera sees the renderer; this stub just reports enabled.
        /// </summary>
        public bool isVisible { get { return enabled; } }
        public int sortingOrder { get; set; }
        public Bounds bounds { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; } = new Mesh();
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; } = new Mesh();
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public enum LightType
    {
        Spot,
        Directional,
        Point
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
        public LightType type { get; set; }
        public float range { get; set; } = 10f;
    }

    public class Animator : Behaviour
    {
        public string state { get; private set; }
        public float speed { get; set; } = 1f;

        public void Play(string stateName)
        {
            state = stateName;
        }

        public void Play(string stateName, int layer)
        {
            state = stateName;
        }

        public void SetTrigger(string name)
        {
        }

        public void SetBool(string name, bool value)
        {
        }

        public void SetFloat(string name, float value)
        {
        }

        public void SetInteger(string name, int value)
        {
        }
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public string name;
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float normalizedTime { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public WrapMode wrapMode { get; set; }
        public bool enabled { get; set; }
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    /// <summary>A clip has no length (there is no art), so a played clip ends at once.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get; set; } = new AnimationClip();
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public bool isPlaying
        {
            get { return false; }
        }

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState s))
                {
                    s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
                    states[name] = s;
                }
                return s;
            }
        }

        public AnimationClip GetClip(string name)
        {
            return this[name].clip;
        }

        public bool Play()
        {
            return true;
        }

        public bool Play(string animation)
        {
            return true;
        }

        public bool Play(string animation, PlayMode mode)
        {
            return true;
        }

        public bool Play(PlayMode mode)
        {
            return true;
        }

        public void Stop()
        {
        }

        public void Stop(string name)
        {
        }

        public void Sample()
        {
        }

        public void Rewind()
        {
        }

        public void Rewind(string name)
        {
        }

        public bool IsPlaying(string name)
        {
            return false;
        }

        public void CrossFade(string animation)
        {
        }

        public IEnumerator GetEnumerator()
        {
            return states.Values.GetEnumerator();
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Bounds bounds { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public class GUIText : Behaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; }
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public class GUIStyleState
    {
        public Color textColor;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            // Unity copies every setting of the style; this copy keeps only alignment, fontSize
            // and the normal text colour, so fontStyle, wordWrap and the background texture fall
            // back to their defaults.
            alignment = other.alignment;
            fontSize = other.fontSize;
            normal = new GUIStyleState { textColor = other.normal.textColor };
        }

        public GUIStyleState normal = new GUIStyleState();
        public TextAnchor alignment;
        public int fontSize;
        public FontStyle fontStyle;
        public bool wordWrap;
    }

    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle();
        public GUIStyle button = new GUIStyle();
        public GUIStyle box = new GUIStyle();
        public GUIStyle window = new GUIStyle();
        public GUIStyle textField = new GUIStyle();
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    /// <summary>OnGUI is never called here, so these only answer as an untouched screen would.</summary>
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static GUISkin skin { get; set; } = new GUISkin();
        public static int depth { get; set; }
        public static bool enabled { get; set; } = true;

        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return false; }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static string TextField(Rect position, string text) { return text; }
        public static bool Toggle(Rect position, bool value, string text) { return value; }
        public static int Toolbar(Rect position, int selected, string[] texts) { return selected; }
        public static float HorizontalSlider(Rect position, float value, float left, float right) { return value; }
        /// <summary>
        /// Unity calls func to draw the window's contents; here it is never called, and the rect
        /// comes back unchanged.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }
        public static void DragWindow(Rect position) { }
        public static void DragWindow() { }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params object[] options) { return false; }
        public static void Label(string text, params object[] options) { }
        public static void BeginHorizontal(params object[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params object[] options) { }
        public static void EndVertical() { }
    }

    public enum FogMode
    {
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3
    }

    public static class RenderSettings
    {
        public static Rendering.AmbientMode ambientMode { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
        public static Color ambientLight { get; set; }
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static FogMode fogMode { get; set; }
        public static float fogDensity { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }
    }

    public enum LightmapsMode
    {
        NonDirectional = 0,
        CombinedDirectional = 1
    }

    public class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
        public Texture2D lightmapNear { get; set; }
        public Texture2D lightmapColor { get; set; }
        public Texture2D lightmapDir { get; set; }
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
        public static LightmapsMode lightmapsMode { get; set; }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>A curve through its keys, evaluated by straight lines between them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float t)
        {
            if (keys == null || keys.Length == 0)
            {
                return t;
            }
            if (t <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (t <= keys[i].time)
                {
                    Keyframe a = keys[i - 1];
                    Keyframe b = keys[i];
                    return Mathf.Lerp(a.value, b.value, Mathf.InverseLerp(a.time, b.time, t));
                }
            }
            return keys[keys.Length - 1].value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            // Unity's EaseInOut uses flat tangents at both ends, which gives an S-shaped curve;
            // this stub returns a straight line, so values between the two keys differ from
            // Unity's, and only the two end keys match.
            return Linear(timeStart, valueStart, timeEnd, valueEnd);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Skybox = 0,
        Trilight = 1,
        Flat = 3,
        Custom = 4
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = Application.loadedLevelName };
        }
    }
}
