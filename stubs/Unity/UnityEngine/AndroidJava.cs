// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass). There is no Java VM:
// a Java class is looked up among the C# stand-ins marked [JavaClass("java.class.Name")] (stubs/
// Unity/Android) and its members are called by name. A class with no stand-in logs each call and
// returns default.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Marks a C# stand-in for a Java class; a name ending in ".*" covers a package.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class JavaClassAttribute : Attribute
    {
        public readonly string Name;

        public JavaClassAttribute(string name)
        {
            Name = name;
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        static Dictionary<string, Type> classes;
        protected readonly string class_name;
        protected readonly Type type;
        internal readonly object instance;

        public AndroidJavaObject(string className, params object[] args) : this(className, false)
        {
            if (type != null)
            {
                instance = Construct(args ?? new object[0]);
            }
            else
            {
                // Unity throws an AndroidJavaException when the Java class cannot be found; this
                // stub only logs and leaves the instance null, so every later instance call on it
                // also just logs and returns null.
                Debug.Log("[java] new " + className + " (no stand-in)");
            }
        }

        protected AndroidJavaObject(string className, bool is_class)
        {
            class_name = className;
            type = Lookup(className);
        }

        internal AndroidJavaObject(object instance)
        {
            this.instance = instance;
            type = instance.GetType();
            class_name = type.Name;
        }

        public object StandIn
        {
            get { return instance; }
        }

        static Type Lookup(string name)
        {
            if (classes == null)
            {
                Dictionary<string, Type> found = new Dictionary<string, Type>();
                foreach (Type t in typeof(AndroidJavaObject).Assembly.GetTypes())
                {
                    foreach (JavaClassAttribute a in t.GetCustomAttributes<JavaClassAttribute>())
                    {
                        found[a.Name] = t;
                    }
                }
                classes = found;
            }
            if (classes.TryGetValue(name, out Type type))
            {
                return type;
            }
            int dot = name.LastIndexOf('.');
            return dot > 0 && classes.TryGetValue(name.Substring(0, dot) + ".*", out type) ? type : null;
        }

        object Construct(object[] args)
        {
            foreach (ConstructorInfo c in type.GetConstructors())
            {
                ParameterInfo[] ps = c.GetParameters();
                if (ps.Length == args.Length)
                {
                    return c.Invoke(args);
                }
                if (ps.Length == args.Length + 1 && ps[0].ParameterType == typeof(string))
                {
                    return c.Invoke(new object[] { class_name }.Concat(args).ToArray());
                }
            }
            Debug.LogError("[java] " + class_name + " has no constructor for " + args.Length + " arguments");
            return null;
        }

        protected object Invoke(object target, BindingFlags flags, string method, object[] args)
        {
            args = args ?? new object[0];
            if (type == null || (target == null && (flags & BindingFlags.Static) == 0))
            {
                Debug.Log("[java] " + class_name + "." + method + "(" + string.Join(", ", args) + ") (no stand-in)");
                return null;
            }
            MethodInfo m = type.GetMethods(flags | BindingFlags.Public).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null)
            {
                // A missing method makes Unity throw an AndroidJavaException; here the call is
                // logged and gives null, which Convert turns into default(T). The method is
                // matched by name and argument count only, not by argument types.
                Debug.Log("[java] " + class_name + "." + method + " is not in the stand-in");
                return null;
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw new AndroidJavaException(class_name + "." + method + ": " + e.InnerException.Message);
            }
        }

        internal static T Convert<T>(object value)
        {
            if (value == null)
            {
                return default(T);
            }
            if (typeof(T) == typeof(AndroidJavaObject) && !(value is AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(value);
            }
            if (value is T t)
            {
                return t;
            }
            return (T)System.Convert.ChangeType(value, typeof(T));
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(instance, BindingFlags.Instance, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Convert<T>(Invoke(instance, BindingFlags.Instance, methodName, args));
        }

        public T Get<T>(string fieldName)
        {
            return Convert<T>(type?.GetProperty(fieldName)?.GetValue(instance) ?? type?.GetField(fieldName)?.GetValue(instance));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(null, BindingFlags.Static, methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Convert<T>(Invoke(null, BindingFlags.Static, methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            if (type == null)
            {
                Debug.Log("[java] " + class_name + "." + fieldName + " (no stand-in)");
                return default(T);
            }
            object value = type.GetProperty(fieldName, BindingFlags.Static | BindingFlags.Public)?.GetValue(null)
                ?? type.GetField(fieldName, BindingFlags.Static | BindingFlags.Public)?.GetValue(null);
            return Convert<T>(value);
        }

        /// <summary>
        /// Unity's Dispose releases the Java-side reference; this stub holds none, so it does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true)
        {
            if (type == null)
            {
                Debug.Log("[java] class " + className + " (no stand-in)");
            }
        }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }
}
