// Stand-in for NGUI's UICamera, the input dispatcher. There is no screen or touch here: the device
// is a reader of typed commands, one a line, which the start hands over:
//   click PATH          what a tap does: SendMessage("OnClick") on the active object
//   type PATH TEXT      an input's value (then onChange, onSubmit), or a popup list's choice
//   drag PATH DX DY     onDragStart, onDrag in small steps over frames, onDragEnd, then the
//                       scroll view's onDragFinished
//   key KEYCODE         Input.GetKeyDown(KEYCODE) for one frame
//   show [PATH]         every active widget under PATH: path, type, text or sprite or value,
//                       `disabled` for a disabled button, and each sound played (clip, loop or
//                       once, volume); a plain object at PATH that is on screen shows as a GameObject
//   pause on|off        OnApplicationPause: the app goes to the background and comes back
//   net none|carrier|wifi  Application.internetReachability
//   url TEXT            a link, handed to the URL plug-in as the phone's system does
//   wait SECONDS        the next command waits
//   quit                Application.Quit
// This is the screen and the touch of a phone, nothing more.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static GameObject selectedObject;
    public static GameObject hoveredObject;
    public static UICamera current;
    public static int currentTouchID = -1;
    public static TextWriter output = Console.Out;
    /// <summary>The OnDrag calls a drag is cut into, one a frame.</summary>
    public const int DragSteps = 10;

    static ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
    static readonly Queue<Action> steps = new Queue<Action>();
    static float wait_until;

    /// <summary>No drag is under way.</summary>
    public static bool Idle
    {
        get { return steps.Count == 0; }
    }

    /// <summary>The device: lines of the reader run one by one, in frames, from now on.</summary>
    public static void Listen(TextReader reader)
    {
        ConcurrentQueue<string> queue = lines = new ConcurrentQueue<string>();
        Thread thread = new Thread(() =>
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                queue.Enqueue(line);
            }
        });
        thread.IsBackground = true;
        thread.Start();
        wait_until = 0;
        steps.Clear();
        current = new GameObject("UICamera").AddComponent<UICamera>();
    }

    void Update()
    {
        if (steps.Count > 0)
        {
            steps.Dequeue()();
            return;
        }
        string line;
        while (steps.Count == 0 && Time.time >= wait_until && lines.TryPeek(out line))
        {
            lines.TryDequeue(out line);
            Run(line);
        }
    }

    /// <summary>Runs one typed command; false when it could not be done.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "click":
                return Click(rest);
            case "type":
                int space = rest.IndexOf(' ');
                return Type(space < 0 ? rest : rest.Substring(0, space), space < 0 ? "" : rest.Substring(space + 1));
            case "drag":
                string[] parts = rest.Split(' ');
                return parts.Length == 3 && Drag(parts[0], new Vector2(Number(parts[1]), Number(parts[2])));
            case "key":
                KeyCode key;
                if (!Enum.TryParse(rest, true, out key))
                {
                    return Say("no key " + rest);
                }
                Input.PressKey(key);
                return true;
            case "show":
                output.Write(Show(rest));
                output.Flush();
                return true;
            case "wait":
                wait_until = Time.time + Number(rest);
                return true;
            case "pause":
                if (rest != "on" && rest != "off")
                {
                    return Say("pause on|off");
                }
                Engine.Broadcast("OnApplicationPause", rest == "on");
                return true;
            case "net":
                NetworkReachability[] nets = { NetworkReachability.NotReachable, NetworkReachability.ReachableViaCarrierDataNetwork, NetworkReachability.ReachableViaLocalAreaNetwork };
                int net = Array.IndexOf(new[] { "none", "carrier", "wifi" }, rest);
                if (net < 0)
                {
                    return Say("net none|carrier|wifi");
                }
                Application.internetReachability = nets[net];
                return true;
            case "url":
                JavaStandIn.UrlPlugin.Open(rest);
                return true;
            case "quit":
                Application.Quit();
                return true;
            default:
                return Say("unknown command: " + line);
        }
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static bool Say(string text)
    {
        output.WriteLine(text);
        output.Flush();
        return false;
    }

    static GameObject OnScreen(string path)
    {
        GameObject go = Engine.FindAny(path);
        if (go == null || !go.activeInHierarchy)
        {
            Say("not on screen: " + path);
            return null;
        }
        return go;
    }

    /// <summary>A tap reaches an object only when its collider and its button, if it has them, are on.</summary>
    public static bool Click(string path)
    {
        GameObject go = OnScreen(path);
        if (go == null)
        {
            return false;
        }
        if (go.GetComponents<Collider>().Any(c => !c.enabled) || go.GetComponents<Collider2D>().Any(c => !c.enabled)
            || go.GetComponents<UIButton>().Any(b => !b.isEnabled))
        {
            return Say("not clickable: " + path);
        }
        selectedObject = go;
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        return true;
    }

    public static bool Type(string path, string text)
    {
        GameObject go = OnScreen(path);
        if (go == null)
        {
            return false;
        }
        UIInput[] inputs = go.GetComponents<UIInput>();
        UIPopupList[] lists = go.GetComponents<UIPopupList>();
        if (inputs.Length > 0)
        {
            selectedObject = go;
            inputs[0].value = text;
            inputs[0].Submit();
            return true;
        }
        if (lists.Length > 0)
        {
            lists[0].value = text;
            return true;
        }
        return Say("no input at " + path);
    }

    /// <summary>As a finger moves: the delta in DragSteps parts, one a frame, then the end.</summary>
    public static bool Drag(string path, Vector2 delta)
    {
        GameObject go = OnScreen(path);
        if (go == null)
        {
            return false;
        }
        if (current == null)
        {
            steps.Clear();
            current = new GameObject("UICamera").AddComponent<UICamera>();
        }
        steps.Enqueue(() => go.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver));
        for (int i = 0; i < DragSteps; i++)
        {
            steps.Enqueue(() => go.SendMessage("OnDrag", delta / DragSteps, SendMessageOptions.DontRequireReceiver));
        }
        steps.Enqueue(() =>
        {
            go.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
            UIScrollView scroll = go.GetComponentInParent<UIScrollView>();
            if (scroll != null)
            {
                scroll.Drag(delta);
            }
        });
        return true;
    }

    /// <summary>Every active widget under the path (all of them without one), a line each.</summary>
    public static string Show(string path)
    {
        StringBuilder text = new StringBuilder();
        if (string.IsNullOrEmpty(path))
        {
            foreach (GameObject root in Engine.Roots())
            {
                Describe(root, text);
            }
        }
        else
        {
            GameObject go = OnScreen(path);
            if (go != null)
            {
                Describe(go, text);
                if (text.Length == 0)
                {
                    text.Append(Engine.PathOf(go)).Append("\tGameObject\t\n");
                }
            }
        }
        return text.ToString();
    }

    static void Describe(GameObject go, StringBuilder text)
    {
        if (!go.activeInHierarchy)
        {
            return;
        }
        string path = Engine.PathOf(go);
        foreach (Component c in go.GetComponents<Component>())
        {
            string value = null;
            if (c is UIWidget w)
            {
                value = w.Describe();
            }
            else if (c is UIInput input)
            {
                value = input.value;
            }
            else if (c is UIToggle toggle)
            {
                value = toggle.value ? "on" : "off";
            }
            else if (c is UIPopupList list)
            {
                value = list.value;
            }
            else if (c is UIButton d && !d.isEnabled)
            {
                value = "disabled";
            }
            else if (c is AudioSource a && a.clip != null && (a.isPlaying || !a.loop))
            {
                value = a.clip.name + (a.loop ? " loop " : " once ") + a.volume.ToString(CultureInfo.InvariantCulture);
            }
            else if ((c is UIEventListener l && (l.onClick != null || l.onPress != null || l.onDrag != null)) || (c is UIButton b && b.onClick.Count > 0))
            {
                value = "button";
            }
            if (value != null)
            {
                text.Append(path).Append('\t').Append(c.GetType().Name).Append('\t').Append(value.Replace("\n", "\\n")).Append('\n');
            }
        }
        foreach (Transform child in go.transform)
        {
            Describe(child.gameObject, text);
        }
    }
}
