using UnityEngine;

/// <summary>
/// Eases a value from one number to another over a duration; Update advances it and returns the
/// current value. It is over until SetParam starts it, and again once the duration has passed.
/// </summary>
public class ITweenFunction
{
    public enum EaseType
    {
        Linear,
        PowIn,
        PowOut,
        easeInCirc,
        easeOutCirc
    }

    private float from;
    private float to;
    private float duration;
    private float time;
    private EaseType ease;
    private bool over = true;

    public void SetParam(float from, float to, EaseType ease, float duration)
    {
        this.from = from;
        this.to = to;
        this.ease = ease;
        this.duration = duration;
        this.time = 0;
        this.over = false;
    }

    public bool IsOver()
    {
        return over;
    }

    public float Update(float dt)
    {
        time += dt;
        float t = duration > 0 ? Mathf.Clamp01(time / duration) : 1f;
        if (t >= 1f)
        {
            over = true;
        }
        return from + (to - from) * Ease(t);
    }

    private float Ease(float t)
    {
        switch (ease)
        {
            case EaseType.PowIn:
                return t * t;
            case EaseType.PowOut:
                return 1f - (1f - t) * (1f - t);
            case EaseType.easeInCirc:
                return 1f - Mathf.Sqrt(1f - t * t);
            case EaseType.easeOutCirc:
                return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
            default:
                return t;
        }
    }
}
