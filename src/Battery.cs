/*
 * Reads the battery charge through a Java helper built once with the current activity and cached
 * for later calls.
 */
using UnityEngine;

public static class Battery
{
    private static AndroidJavaObject battery;

    public static float GetBatteryLevel()
    {
        if (battery == null)
        {
            AndroidJavaClass class1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = class1.GetStatic<AndroidJavaObject>("currentActivity");
            battery = new AndroidJavaObject("com.brabenor.battery.BatterySniper", new object[] { activity });
        }
        // The integer percentage becomes a fraction, so 75 returns 0.75.
        return (battery.Call<int>("GetBatteryLevel", new object[0]) * 0.01f);
    }
}
