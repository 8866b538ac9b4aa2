/*
 * Abstract base whose subclasses handle a log condition, stack trace and type.
 */
using UnityEngine;

public abstract class BuglyCallback
{
    protected BuglyCallback()
    {
    }

    public abstract void OnApplicationLogCallbackHandler(string condition, string stackTrace, LogType type);
}
