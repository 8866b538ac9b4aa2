// Stand-in for UnityEngine.Resources and the asset types. A TextAsset is read from
// Resources/<path>.(txt|json|csv|bytes) beside the program; an absent one gives null, as in Unity.
// Art is missing: Resources.Load of any other type gives a blank placeholder of that type.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] text_extensions = { ".txt", ".json", ".csv", ".bytes", ".xml" };

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in text_extensions)
                {
                    string file = Path.Combine(Engine.ResourcesPath, path + ext);
                    if (File.Exists(file))
                    {
                        return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                    }
                }
                if (type == typeof(TextAsset))
                {
                    return null;
                }
                type = typeof(GameObject);
            }
            if (type == typeof(GameObject))
            {
                return new GameObject(Path.GetFileName(path), true) { blank = true };
            }
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type))
            {
                return null;
            }
            Object art = (Object)Activator.CreateInstance(type, true);
            art.name = Path.GetFileName(path);
            return art;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            // Always empty here, unlike Unity, which returns every asset of the type found under
            // the path.
            return new T[0];
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { done_frame = Engine.frame_count + 1 };
        }

        public static void UnloadAsset(Object asset)
        {
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this(new byte[0])
        {
        }

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text))
        {
        }

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public byte[] bytes
        {
            get { return data; }
        }
    }

    public class AssetBundle : Object
    {
        public Object LoadAsset(string name)
        {
            // Both LoadAsset overloads give null for any name, whereas Unity returns the named
            // asset from the bundle.
            return null;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }
}
