// The Unity stand-in's own engine: the frame loop (real time at Application.targetFrameRate), the
// messages found by name, coroutines, deferred destruction, Instantiate, the main-thread queue that
// UnitySendMessage uses, and the blank scene. Not a Unity API: the start and the tests drive it.
//
// The blank scene: engine scenes are not written, so where the code reads an object a scene would
// have held, a blank placeholder stands instead:
//  1. GameObject.Find of a path that no object (active or not) has creates placeholders along it.
//  2. GetComponent<T> (or GetComponent(s)InChildren<T>, when no child has one) on a placeholder
//     that has no T adds a T (Awake and OnEnable run).
//  3. A component added to a placeholder gets named blank children for its serialized
//     GameObject/Component fields and arrays that are still null ("objects[3]" for a slot).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Objects registered with Register share one static list that every pass reads. Run drives
    /// Frame, which sleeps until the target frame time and then calls Step. Step drains the queue
    /// filled by Post before any Start or Update runs. Scene lists are copied before they are
    /// walked, so a message that creates or destroys objects does not disturb the pass in progress.
    /// Entries added by DestroyLater take effect in ProcessDestroys at the end of the frame.
    /// IsMainThread compares against the thread recorded when the type initializes or by the latest
    /// Reset.
    /// </summary>
    public static class Engine
    {
        /// <summary>Slots given to a serialized array of a blank placeholder.</summary>
        public const int BlankSlots = 32;

        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
        public static string Version = "1.0.0";

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> pending_destroy = new List<KeyValuePair<Object, float>>();
        static readonly ConcurrentQueue<Action> main_queue = new ConcurrentQueue<Action>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static int main_thread = Thread.CurrentThread.ManagedThreadId;
        static double last_frame;
        static int fill_depth;

        internal static float time;
        internal static float delta_time;
        internal static int frame_count;
        internal static bool quit_requested;

        public static bool IsQuitting
        {
            get { return quit_requested; }
        }

        internal static bool IsMainThread
        {
            get { return Thread.CurrentThread.ManagedThreadId == main_thread; }
        }

        internal static float Realtime
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }

        /// <summary>Destroys everything and starts a fresh scene on the calling thread.</summary>
        public static void Reset()
        {
            Shutdown();
            objects.Clear();
            coroutines.Clear();
            pending_destroy.Clear();
            while (main_queue.TryDequeue(out _))
            {
            }
            main_thread = Thread.CurrentThread.ManagedThreadId;
            quit_requested = false;
            time = 0;
            delta_time = 0;
            frame_count = 0;
            clock.Restart();
            last_frame = 0;
            Application.Reset();
            Input.Reset();
        }

        /// <summary>Runs an action on the main thread at the start of the next frame.</summary>
        public static void Post(Action action)
        {
            main_queue.Enqueue(action);
        }

        /// <summary>Steps frames in real time until the condition holds, Quit, or the time limit.</summary>
        public static bool Run(Func<bool> until = null, float seconds = float.PositiveInfinity)
        {
            double end = clock.Elapsed.TotalSeconds + seconds;
            while (!quit_requested)
            {
                if (until != null && until())
                {
                    return true;
                }
                if (clock.Elapsed.TotalSeconds > end)
                {
                    return false;
                }
                Frame();
            }
            Shutdown();
            return until != null && until();
        }

        /// <summary>Waits for the next frame's time, then steps one frame.</summary>
        public static void Frame()
        {
            int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
            double next = last_frame + 1.0 / fps;
            double now = clock.Elapsed.TotalSeconds;
            if (next > now)
            {
                Thread.Sleep(TimeSpan.FromSeconds(next - now));
            }
            Step();
        }

        /// <summary>One frame: Start, Update, coroutines, LateUpdate, end of frame, destruction.</summary>
        public static void Step()
        {
            double now = clock.Elapsed.TotalSeconds;
            delta_time = (float)Math.Min(now - last_frame, 0.3333);
            last_frame = now;
            time += delta_time;
            Input.BeginFrame();
            while (main_queue.TryDequeue(out Action action))
            {
                Guard(action);
            }
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour mb in live)
            {
                if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    Invoke(mb, "Start", null, false);
                }
            }
            // Step never sends FixedUpdate, which Unity calls at a fixed timestep. A component
            // that does its work only there does nothing in this stub.
            foreach (MonoBehaviour mb in live)
            {
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    Invoke(mb, "Update", null, false);
                }
            }
            ResumeCoroutines(false);
            foreach (MonoBehaviour mb in live)
            {
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    Invoke(mb, "LateUpdate", null, false);
                }
            }
            ResumeCoroutines(true);
            ProcessDestroys();
            Input.EndFrame();
            frame_count++;
        }

        /// <summary>OnApplicationQuit, then every object is destroyed (OnDisable, OnDestroy).</summary>
        internal static void Shutdown()
        {
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour mb in live)
            {
                Invoke(mb, "OnApplicationQuit", null, false);
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            coroutines.Clear();
        }

        /// <summary>Sends OnApplicationPause/OnApplicationFocus to every live MonoBehaviour.</summary>
        public static void Broadcast(string message, object value)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.isActiveAndEnabled)
                {
                    Invoke(mb, message, value, true);
                }
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.asset)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is MonoBehaviour mb)
                        {
                            list.Add(mb);
                        }
                    }
                }
            }
            return list;
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.asset)
                {
                    yield return go;
                }
            }
        }

        /// <summary>The scene's root objects.</summary>
        public static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in SceneObjects())
            {
                if (go.transform.parent == null)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---- messages ----

        internal static MethodInfo FindMessage(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            lock (messages)
            {
                if (messages.TryGetValue(key, out MethodInfo cached))
                {
                    return cached;
                }
            }
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(Behaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == args && !m.ContainsGenericParameters)
                    {
                        found = m;
                        break;
                    }
                }
            }
            lock (messages)
            {
                messages[key] = found;
            }
            return found;
        }

        /// <summary>Calls a message by name; an exception is logged, as Unity does, and not thrown.</summary>
        internal static bool Invoke(MonoBehaviour mb, string name, object value, bool with_value)
        {
            MethodInfo m = with_value ? FindMessage(mb.GetType(), name, 1) : null;
            object[] args = null;
            if (m != null)
            {
                Type p = m.GetParameters()[0].ParameterType;
                args = new object[] { value ?? (p.IsValueType ? Activator.CreateInstance(p) : null) };
            }
            else
            {
                m = FindMessage(mb.GetType(), name, 0);
            }
            if (m == null)
            {
                return false;
            }
            try
            {
                object result = m.Invoke(mb, args);
                if (result is IEnumerator routine && name == "Start")
                {
                    StartCoroutine(mb, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        // ---- components and activation ----

        internal static bool CanAdd(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface
                && type != typeof(Transform) && !type.ContainsGenericParameters;
        }

        internal static Component AddComponent(GameObject go, Type type, bool messages)
        {
            if (!CanAdd(type))
            {
                Debug.LogError("AddComponent: " + type + " can't be added");
                return null;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(go);
            go.components.Add(c);
            if (go.blank && messages)
            {
                FillBlank(c);
            }
            if (messages && c is MonoBehaviour mb && go.activeInHierarchy)
            {
                mb.awoken = true;
                Invoke(mb, "Awake", null, false);
                if (mb.is_enabled && go.activeInHierarchy && !mb.destroyed)
                {
                    Invoke(mb, "OnEnable", null, false);
                }
            }
            return c;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly
                        && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        static bool IsSceneReference(Type t)
        {
            return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
        }

        /// <summary>Rule 3 of the blank scene: named blank children for serialized references.</summary>
        static void FillBlank(Component c)
        {
            if (fill_depth > 8)
            {
                return;
            }
            fill_depth++;
            try
            {
                foreach (FieldInfo f in SerializedFields(c.GetType()))
                {
                    Type ft = f.FieldType;
                    if (IsSceneReference(ft) && f.GetValue(c) == null)
                    {
                        f.SetValue(c, BlankChild(c.gameObject, f.Name, ft));
                    }
                    else if (ft.IsArray && IsSceneReference(ft.GetElementType()) && f.GetValue(c) == null)
                    {
                        Array slots = Array.CreateInstance(ft.GetElementType(), BlankSlots);
                        for (int i = 0; i < BlankSlots; i++)
                        {
                            slots.SetValue(BlankChild(c.gameObject, f.Name + "[" + i + "]", ft.GetElementType()), i);
                        }
                        f.SetValue(c, slots);
                    }
                }
            }
            finally
            {
                fill_depth--;
            }
        }

        static object BlankChild(GameObject parent, string name, Type type)
        {
            Transform existing = parent.transform.Find(name);
            GameObject child = existing != null ? existing.gameObject : new GameObject(name) { blank = true };
            if (existing == null)
            {
                child.transform.SetParent(parent.transform, false);
            }
            if (type == typeof(GameObject))
            {
                return child;
            }
            return child.GetComponent(type);
        }

        internal static void ChangeActivation(GameObject go, bool now)
        {
            if (go.asset || go.destroyed)
            {
                return;
            }
            if (now)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy)
                    {
                        if (!mb.awoken)
                        {
                            mb.awoken = true;
                            Invoke(mb, "Awake", null, false);
                        }
                        if (mb.is_enabled && go.activeInHierarchy && !mb.destroyed)
                        {
                            Invoke(mb, "OnEnable", null, false);
                        }
                    }
                }
            }
            else
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        StopCoroutines(mb);
                        if (mb.is_enabled && mb.awoken)
                        {
                            Invoke(mb, "OnDisable", null, false);
                        }
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.active_self && now == go.activeInHierarchy)
                {
                    ChangeActivation(child.gameObject, now);
                }
            }
        }

        internal static void ChangeEnabled(Behaviour b, bool value)
        {
            if (b is MonoBehaviour mb && b.owner != null && b.owner.activeInHierarchy && mb.awoken)
            {
                Invoke(mb, value ? "OnEnable" : "OnDisable", null, false);
            }
        }

        // ---- destruction ----

        internal static void DestroyLater(Object obj, float delay)
        {
            pending_destroy.Add(new KeyValuePair<Object, float>(obj, time + delay));
        }

        static void ProcessDestroys()
        {
            foreach (KeyValuePair<Object, float> item in pending_destroy.ToArray())
            {
                if (item.Value <= time)
                {
                    pending_destroy.Remove(item);
                    if (!item.Key.destroyed)
                    {
                        DestroyNow(item.Key);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                DestroyTree(go, active);
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                    if (c.owner.activeInHierarchy && mb.is_enabled && mb.awoken)
                    {
                        Invoke(mb, "OnDisable", null, false);
                    }
                    if (mb.awoken)
                    {
                        Invoke(mb, "OnDestroy", null, false);
                    }
                }
                c.destroyed = true;
                c.owner.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go, bool active)
        {
            if (go.destroyed)
            {
                return;
            }
            bool here = active && go.active_self;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                    if (here && mb.is_enabled && mb.awoken)
                    {
                        Invoke(mb, "OnDisable", null, false);
                    }
                }
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    Invoke(mb, "OnDestroy", null, false);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject, here);
            }
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        // ---- Instantiate ----

        /// <summary>
        /// A deep clone of the object tree and its components; serialized field values are copied,
        /// with references inside the tree pointed at the clones, as Unity's Instantiate does.
        /// </summary>
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject go)
            {
                return CloneTree(go, parent, go.name + "(Clone)", null);
            }
            if (original is Component c)
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                CloneTree(c.gameObject, parent, c.gameObject.name + "(Clone)", map);
                return map[c];
            }
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            // Every writable field down to Object is copied by reference, whether it is serialized
            // or not. Unity's Instantiate of a non-scene object copies only serialized fields and
            // gives the copy its own lists, arrays and serializable class instances.
            foreach (FieldInfo f in AllFields(original.GetType()))
            {
                f.SetValue(copy, f.GetValue(original));
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly)
                    {
                        yield return f;
                    }
                }
            }
        }

        static GameObject CloneTree(GameObject src, Transform parent, string name, Dictionary<Object, Object> map)
        {
            map = map ?? new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = Build(src, name, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                foreach (FieldInfo f in SerializedFields(pair.Key.GetType()))
                {
                    f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                }
                if (pair.Key is Behaviour b)
                {
                    ((Behaviour)pair.Value).is_enabled = b.is_enabled;
                }
            }
            foreach (Object o in map.Values)
            {
                if (o is GameObject g)
                {
                    g.asset = false;
                }
            }
            root.transform.SetParent(parent, false);
            if (root.activeInHierarchy)
            {
                ChangeActivation(root, true);
            }
            return root;
        }

        static GameObject Build(GameObject src, string name, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(name, true);
            dst.blank = src.blank;
            dst.active_self = src.active_self;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = AddComponent(dst, c.GetType(), false);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.transform.children)
            {
                if (!child.destroyed)
                {
                    GameObject cc = Build(child.gameObject, child.gameObject.name, map, pairs);
                    cc.transform.SetParent(dst.transform, false);
                }
            }
            return dst;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object clone) ? clone : o;
            }
            if (value is Array array && !array.GetType().GetElementType().IsPrimitive)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is Array primitives)
            {
                return primitives.Clone();
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Any other value, including an instance of a serializable class, is shared between
            // the original and the clone. Unity's Instantiate gives the clone its own copy of such
            // nested data.
            return value;
        }

        // ---- the blank scene: Find ----

        internal static GameObject Find(string path, bool create)
        {
            bool rooted = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            GameObject inactive = null;
            foreach (GameObject go in SceneObjects())
            {
                if (Matches(go, parts, rooted))
                {
                    if (go.activeInHierarchy)
                    {
                        return go;
                    }
                    inactive = go;
                }
            }
            if (inactive != null || !create)
            {
                return null;
            }
            Transform current = null;
            foreach (string part in parts)
            {
                Transform next = current != null ? current.Find(part) : FindRoot(part);
                if (next == null)
                {
                    GameObject blank = new GameObject(part) { blank = true };
                    blank.transform.SetParent(current, false);
                    next = blank.transform;
                }
                current = next;
            }
            return current.gameObject;
        }

        /// <summary>Finds an object by path, active or not, and never creates one.</summary>
        public static GameObject FindAny(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            GameObject any = null;
            foreach (GameObject go in SceneObjects())
            {
                if (Matches(go, parts, false) && (any == null || go.activeInHierarchy))
                {
                    any = go;
                }
            }
            return any;
        }

        static Transform FindRoot(string name)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (go.transform.parent == null && go.name == name)
                {
                    return go.transform;
                }
            }
            return null;
        }

        static bool Matches(GameObject go, string[] parts, bool rooted)
        {
            Transform t = go.transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || (parts[i].Contains('#') ? Segment(t.gameObject) != parts[i] : t.gameObject.name != parts[i]))
                {
                    return false;
                }
                t = t.parent;
            }
            return !rooted || t == null;
        }

        /// <summary>
        /// An object's name in a path; among siblings of the same name (clones of one prefab)
        /// "name#n" names the n-th of them, counted from 0.
        /// </summary>
        static string Segment(GameObject go)
        {
            IEnumerable<Transform> siblings = go.transform.parent != null ? go.transform.parent.children : (IEnumerable<Transform>)Roots().ConvertAll(r => r.transform);
            int index = 0;
            int count = 0;
            foreach (Transform sibling in siblings)
            {
                if (sibling.gameObject.name == go.name && !sibling.destroyed)
                {
                    if (sibling == go.transform)
                    {
                        index = count;
                    }
                    count++;
                }
            }
            return count > 1 ? go.name + "#" + index : go.name;
        }

        /// <summary>The path that names an object: its name and its parents' names.</summary>
        public static string PathOf(GameObject go)
        {
            string path = Segment(go);
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                path = Segment(t.gameObject) + "/" + path;
            }
            return path;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void Delay(MonoBehaviour owner, float seconds, Action action)
        {
            StartCoroutine(owner, DelayRoutine(seconds, action));
        }

        static IEnumerator DelayRoutine(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        internal static void StopCoroutine(MonoBehaviour owner, object routine)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                // The match is by Coroutine or by enumerator object only. A method name given as a
                // string matches nothing here, while Unity's StopCoroutine(string) stops routines
                // by that name.
                if (co.owner == owner && (co == routine || co.Holds(routine)))
                {
                    co.done = true;
                    coroutines.Remove(co);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.done = true;
                    coroutines.Remove(co);
                }
            }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                    co.stack.Clear();
                }
                if (!moved)
                {
                    if (co.stack.Count > 0)
                    {
                        co.stack.Pop();
                    }
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        coroutines.Remove(co);
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.Wait(current, time);
                return;
            }
        }

        static void ResumeCoroutines(bool end_of_frame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner == null || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    coroutines.Remove(co);
                    continue;
                }
                if (co.started_frame == frame_count && !end_of_frame && !co.end_of_frame)
                {
                    continue;
                }
                if (co.Ready(end_of_frame, time))
                {
                    Advance(co);
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal bool end_of_frame;
        internal int started_frame;
        object wait;
        float resume_time;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Holds(object routine)
        {
            return stack.Contains(routine as IEnumerator);
        }

        internal void Wait(object current, float now)
        {
            wait = current;
            started_frame = Engine.frame_count;
            end_of_frame = current is WaitForEndOfFrame;
            if (current is WaitForSeconds ws)
            {
                resume_time = now + ws.seconds;
            }
        }

        internal bool Ready(bool at_end_of_frame, float now)
        {
            if (end_of_frame)
            {
                return at_end_of_frame;
            }
            if (at_end_of_frame)
            {
                return false;
            }
            switch (wait)
            {
                case WaitForSeconds _:
                    return now >= resume_time;
                case AsyncOperation op:
                    return op.isDone;
                case WWW www:
                    return www.isDone;
                case Coroutine co:
                    return co.done;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                default:
                    return true;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// No fixed step exists in this stub. Ready treats this like yield null, so the routine resumes
    /// in the next frame's pass after Update; Unity resumes it after FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int done_frame;

        public bool isDone
        {
            get { return Engine.frame_count >= done_frame; }
        }

        public float progress
        {
            // Progress jumps straight from 0 to 1 in this stub. Unity reports intermediate values
            // while a load is under way.
            get { return isDone ? 1f : 0f; }
        }

        /// <summary>
        /// This value is stored but ignored. isDone depends only on done_frame, whereas in Unity
        /// setting it to false holds a scene load back from finishing.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        /// <summary>
        /// This value is stored with no effect in this stub. In Unity it orders pending
        /// asynchronous operations.
        /// </summary>
        public int priority { get; set; }
    }
}
