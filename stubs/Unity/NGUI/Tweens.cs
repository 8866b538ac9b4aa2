// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenColor, TweenAlpha) and
// UIPlayAnimation. A played tween runs over its duration in Update, sets its value, and then calls
// onFinished. An animation has no clip here, so a played one finishes on the next frame.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        BounceIn,
        BounceOut
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong
    }

    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float factor;
    float direction = 1f;
    float waited;
    bool playing;

    public float tweenFactor
    {
        get { return factor; }
        set { factor = Mathf.Clamp01(value); }
    }

    public void Play(bool forward)
    {
        direction = forward ? 1f : -1f;
        waited = 0;
        playing = true;
        enabled = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void ResetToBeginning()
    {
        factor = direction > 0 ? 0f : 1f;
        waited = 0;
        Sample(factor, false);
    }

    public void Toggle()
    {
        Play(direction < 0);
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Set(onFinished, del);
    }

    public void SetOnFinished(EventDelegate del)
    {
        onFinished.Clear();
        onFinished.Add(del);
    }

    public void AddOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Add(onFinished, del);
    }

    public void Sample(float f, bool isFinished)
    {
        // The easing named by method is ignored here and only animationCurve shapes the factor,
        // whereas NGUI's UITweener applies that easing before the curve.
        OnUpdate(animationCurve != null ? animationCurve.Evaluate(f) : f, isFinished);
    }

    protected abstract void OnUpdate(float f, bool isFinished);

    void Update()
    {
        if (!playing)
        {
            return;
        }
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (waited < delay)
        {
            waited += dt;
            return;
        }
        factor += direction * (duration > 0 ? dt / duration : 1f);
        bool done = false;
        if (style == Style.Loop && factor > 1f)
        {
            factor -= 1f;
        }
        else if (style == Style.PingPong && (factor > 1f || factor < 0f))
        {
            factor = Mathf.Clamp01(factor);
            direction = -direction;
        }
        else if (factor > 1f || factor < 0f)
        {
            factor = Mathf.Clamp01(factor);
            done = true;
        }
        Sample(factor, done);
        if (done)
        {
            playing = false;
            enabled = false;
            UITweener before = current;
            current = this;
            EventDelegate.Execute(onFinished);
            current = before;
        }
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    public Vector3 value
    {
        // worldSpace is ignored and this stub always moves localPosition, while NGUI's
        // TweenPosition uses the world position when worldSpace is set.
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float f, bool isFinished)
    {
        value = from * (1f - f) + to * f;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float f, bool isFinished)
    {
        value = from * (1f - f) + to * f;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    public Color value
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            return w != null ? w.color : Color.white;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null)
            {
                w.color = value;
            }
        }
    }

    protected override void OnUpdate(float f, bool isFinished)
    {
        value = Color.Lerp(from, to, f);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        get
        {
            UIRect r = GetComponent<UIRect>();
            return r != null ? r.alpha : 1f;
        }
        set
        {
            UIRect r = GetComponent<UIRect>();
            if (r != null)
            {
                r.alpha = value;
            }
        }
    }

    protected override void OnUpdate(float f, bool isFinished)
    {
        value = Mathf.Lerp(from, to, f);
    }
}

public class UIPlayAnimation : MonoBehaviour
{
    public static UIPlayAnimation current;

    public Animation target;
    public string clipName;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    bool pending;

    public void Play(bool forward)
    {
        Play(forward, true);
    }

    public void Play(bool forward, bool onlyIfDifferent)
    {
        // Both arguments are ignored, and onFinished runs on the next frame whatever the clip's
        // length, while NGUI's UIPlayAnimation plays in the given direction and runs onFinished
        // when the clip ends.
        if (target != null)
        {
            target.Play(clipName ?? "");
        }
        pending = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    void Update()
    {
        if (pending)
        {
            pending = false;
            UIPlayAnimation before = current;
            current = this;
            EventDelegate.Execute(onFinished);
            current = before;
        }
    }
}
