// Stand-in for the Bugly crash-report SDK's BuglyAgent: there is no report server; the user id is
// kept and logged.
using UnityEngine;

public static class BuglyAgent
{
    public static string UserId { get; private set; }

    public static void SetUserId(string userId)
    {
        UserId = userId;
        Debug.Log("[bugly] user " + userId);
    }
}
