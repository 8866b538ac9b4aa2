// Stand-in for NGUI's event plumbing: EventDelegate (a callback, or a method named on a
// MonoBehaviour) and UIEventListener (click, press and drag delegates on a GameObject).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;
    readonly MonoBehaviour target;
    readonly string methodName;
    public bool oneShot;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        callback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public bool isValid
    {
        get { return callback != null || (target != null && !string.IsNullOrEmpty(methodName)); }
    }

    public bool Execute()
    {
        if (callback != null)
        {
            callback();
            return true;
        }
        if (target != null && !string.IsNullOrEmpty(methodName))
        {
            // Only a parameterless instance method is looked up, so a method that takes parameters
            // is not found and Execute returns false, while NGUI's EventDelegate can fill in such
            // parameters.
            MethodInfo m = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m != null)
            {
                m.Invoke(target, null);
                return true;
            }
        }
        return false;
    }

    public override bool Equals(object obj)
    {
        if (obj is Callback cb)
        {
            return callback == cb;
        }
        if (obj is EventDelegate other)
        {
            return other.callback == callback && ReferenceEquals(other.target, target) && other.methodName == methodName;
        }
        return false;
    }

    public override int GetHashCode()
    {
        return callback != null ? callback.GetHashCode() : (methodName ?? "").GetHashCode();
    }

    /// <summary>Runs each delegate in order; a one-shot one is removed after it ran.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate del in list.ToArray())
        {
            if (del == null)
            {
                continue;
            }
            del.Execute();
            if (del.oneShot)
            {
                list.Remove(del);
            }
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        foreach (EventDelegate del in list)
        {
            if (del != null && del.Equals(callback))
            {
                return del;
            }
        }
        EventDelegate added = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(added);
        return added;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (!list.Contains(ev))
        {
            list.Add(ev);
        }
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        list.Add(new EventDelegate(callback));
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        return list.RemoveAll(del => del != null && del.Equals(callback)) > 0;
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);
    public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

    public object parameter;
    /// <summary>
    /// onSubmit, onDoubleClick, onHover, onScroll, onDragOver, onDragOut, onDrop and onKey have no
    /// message handler in this stub, so they are never called, unlike NGUI's UIEventListener, which
    /// forwards those messages too.
    /// </summary>
    public VoidDelegate onSubmit;
    public VoidDelegate onClick;
    public VoidDelegate onDoubleClick;
    public BoolDelegate onHover;
    public BoolDelegate onPress;
    public BoolDelegate onSelect;
    public FloatDelegate onScroll;
    public VoidDelegate onDragStart;
    public VectorDelegate onDrag;
    public VoidDelegate onDragOver;
    public VoidDelegate onDragOut;
    public VoidDelegate onDragEnd;
    public ObjectDelegate onDrop;
    public KeyCodeDelegate onKey;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }

    void OnClick()
    {
        onClick?.Invoke(gameObject);
    }

    void OnPress(bool pressed)
    {
        onPress?.Invoke(gameObject, pressed);
    }

    void OnSelect(bool selected)
    {
        onSelect?.Invoke(gameObject, selected);
    }

    void OnDragStart()
    {
        onDragStart?.Invoke(gameObject);
    }

    void OnDrag(Vector2 delta)
    {
        onDrag?.Invoke(gameObject, delta);
    }

    void OnDragEnd()
    {
        onDragEnd?.Invoke(gameObject);
    }
}
