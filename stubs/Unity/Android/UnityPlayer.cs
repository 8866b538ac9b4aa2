// Stand-in for the Java class com.unity3d.player.UnityPlayer: the running activity, and
// UnitySendMessage, which the Java plug-ins call to answer: GameObject.Find(name).SendMessage on
// the main thread, at the next frame.
using UnityEngine;

namespace JavaStandIn
{
    /// <summary>The Android activity the plug-ins are handed; there is nothing behind it.</summary>
    public sealed class Activity
    {
        public override string ToString()
        {
            return "activity";
        }
    }

    [JavaClass("com.unity3d.player.UnityPlayer")]
    public static class UnityPlayer
    {
        public static Activity currentActivity { get; } = new Activity();

        public static void UnitySendMessage(string gameObject, string method, string message)
        {
            Engine.Post(() =>
            {
                GameObject target = Engine.FindAny(gameObject);
                if (target == null)
                {
                    Debug.Log("[java] UnitySendMessage: no object " + gameObject);
                    return;
                }
                target.SendMessage(method, message, SendMessageOptions.DontRequireReceiver);
            });
        }
    }
}
