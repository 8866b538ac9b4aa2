/*
 * Sets up an NGUI tween component and restarts it from its start value. Each of the four tween
 * kinds has a short overload that forwards to a long one taking an explicit oneShot flag. Every
 * long overload runs the same steps in the same order: copy the endpoints and timing, optionally
 * swap the curve, replace the finish callbacks, reset, then play forward. No state is kept between
 * calls; everything is written onto the tween passed in.
 */
namespace com.brabenor.tool
{
    using UnityEngine;

    /// <summary>
    /// Helpers that reconfigure an NGUI tween and restart it from the beginning. The short
    /// overloads register the callback with oneShot false, so it fires on every finish.
    /// </summary>
    public class TweenAnimControl
    {
        public static void TweenPositionPlay(TweenPosition tp, Vector2 from, Vector2 to, float duration, float delay, AnimationCurve curve, EventDelegate.Callback call)
        {
            TweenPositionPlay(tp, from, to, duration, delay, curve, call, false);
        }

        public static void TweenScalePlay(TweenScale ts, Vector2 from, Vector2 to, float duration, float delay, AnimationCurve curve, EventDelegate.Callback call)
        {
            TweenScalePlay(ts, from, to, duration, delay, curve, call, false);
        }

        public static void TweenColorPlay(TweenColor tc, Color from, Color to, float duration, float delay, AnimationCurve curve, EventDelegate.Callback call)
        {
            TweenColorPlay(tc, from, to, duration, delay, curve, call, false);
        }

        public static void TweenAlphaPlay(TweenAlpha ta, float from, float to, float duration, float delay, AnimationCurve curve, EventDelegate.Callback call)
        {
            TweenAlphaPlay(ta, from, to, duration, delay, curve, call, false);
        }

        public static void TweenPositionPlay(TweenPosition tp, Vector2 from, Vector2 to, float duration, float delay, AnimationCurve curve, EventDelegate.Callback call, bool oneShot)
        {
            // The Vector2 endpoints widen to Vector3 with z set to 0, so the tween moves the
            // object to z 0 whatever its current depth.
            tp.from = from;
            tp.to = to;
            tp.duration = duration;
            // Delay is the wait in seconds before the tween starts moving; duration is the time it
            // takes to go from "from" to "to".
            tp.delay = delay;
            // A null curve keeps the tween's current curve.
            if (curve != null)
            {
                tp.animationCurve = curve;
            }
            // Callbacks left from earlier plays are cleared, so only the given callback runs.
            tp.onFinished.Clear();
            // With oneShot true, NGUI removes the callback after its first call, so a later finish
            // of the same tween runs nothing until this helper is called again.
            EventDelegate.Add(tp.onFinished, call, oneShot);
            // Resetting first makes the tween play from "from" even when it was midway or
            // finished.
            tp.ResetToBeginning();
            // PlayForward sets the forward direction and enables the component, so a tween that
            // finished and disabled itself runs again.
            tp.PlayForward();
        }

        public static void TweenScalePlay(TweenScale ts, Vector2 from, Vector2 to, float duration, float delay, AnimationCurve curve, EventDelegate.Callback call, bool oneShot)
        {
            ts.from = from;
            ts.to = to;
            ts.duration = duration;
            ts.delay = delay;
            if (curve != null)
            {
                ts.animationCurve = curve;
            }
            ts.onFinished.Clear();
            EventDelegate.Add(ts.onFinished, call, oneShot);
            ts.ResetToBeginning();
            ts.PlayForward();
        }

        /// <summary>
        /// The Color endpoints carry alpha too, so a color tween also fades when the two alphas
        /// differ.
        /// </summary>
        public static void TweenColorPlay(TweenColor tc, Color from, Color to, float duration, float delay, AnimationCurve curve, EventDelegate.Callback call, bool oneShot)
        {
            tc.from = from;
            tc.to = to;
            tc.duration = duration;
            tc.delay = delay;
            if (curve != null)
            {
                tc.animationCurve = curve;
            }
            tc.onFinished.Clear();
            EventDelegate.Add(tc.onFinished, call, oneShot);
            tc.ResetToBeginning();
            tc.PlayForward();
        }

        /// <summary>
        /// The from and to values are on NGUI's 0 to 1 alpha scale; for example, 1 to 0 fades a
        /// widget out.
        /// </summary>
        public static void TweenAlphaPlay(TweenAlpha ta, float from, float to, float duration, float delay, AnimationCurve curve, EventDelegate.Callback call, bool oneShot)
        {
            ta.from = from;
            ta.to = to;
            ta.duration = duration;
            ta.delay = delay;
            if (curve != null)
            {
                ta.animationCurve = curve;
            }
            ta.onFinished.Clear();
            EventDelegate.Add(ta.onFinished, call, oneShot);
            ta.ResetToBeginning();
            ta.PlayForward();
        }
    }
}
