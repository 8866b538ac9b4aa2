/*
 * Wraps the UIPlayAnimation on the same object so callers can play it and be told when it ends.
 * Awake hooks an EventDelegate that names OnFinished into the animation's onFinished list. Every
 * Play variant sets isplay. OnFinished clears it and calls each registered Action in the order it
 * was added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIPlayAnimation))]
public class UIPlayAnimationController : MonoBehaviour
{
    [SerializeField]
    UIPlayAnimation animation;
    EventDelegate event_delegate;
    bool isplay;

    List<Action> onFinished = new List<Action>();

    void Awake()
    {
        if(event_delegate == null)
        {
            event_delegate = new EventDelegate(this, "OnFinished");
        }
        if (animation == null)
        {
            animation = GetComponent<UIPlayAnimation>();
        }
        // The Contains check keeps the same delegate from being added to onFinished twice.
        if (animation != null && !animation.onFinished.Contains(event_delegate))
        {
            animation.onFinished.Add(event_delegate);
        }
    }

    /// <summary>
    /// A duplicate Action is ignored, so each Action runs once per finish.
    /// </summary>
    public void AddFinished(Action finished)
    {
        if (!onFinished.Contains(finished))
            onFinished.Add(finished);
    }

    /// <summary>
    /// Replaces every earlier listener with this one. A null is accepted and skipped when the
    /// animation finishes.
    /// </summary>
    public void SetFinished(Action finished)
    {
        onFinished.Clear();
        onFinished.Add(finished);
    }

    public void SetClipName(string clipname)
    {
        animation.clipName = clipname;
    }

    public void Play(bool forward)
    {
        animation.Play(forward);
        isplay = true;
    }

    public void Play(bool forward, bool onlyIfDifferent)
    {
        animation.Play(forward, onlyIfDifferent);
        isplay = true;
    }

    public void PlayForward()
    {
        animation.PlayForward();
        isplay = true;
    }

    public void PlayReverse()
    {
        animation.PlayReverse();
        isplay = true;
    }

    /// <summary>
    /// True from any Play call until the animation reports that it has finished. Stop does not
    /// clear it.
    /// </summary>
    public bool Playing()
    {
        return isplay;
    }

    public void Stop()
    {
        if(animation.target)
        {
            animation.target.Stop();
        }
    }

    void OnFinished()
    {
        isplay = false;
        if (onFinished.Count > 0)
        {
            foreach (var p in onFinished)
            {
                if (p != null)
                    p();
            }
        }
    }
}
