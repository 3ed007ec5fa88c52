using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Coroutine building blocks: timed curve animations, shakes and a conditional delayed call.
/// </summary>
public static class CoroutineUtility
{
    /// <summary>
    /// Fixed-seed generator for shake offsets, kept apart from UnityEngine.Random so a shake never
    /// moves the seeded sequence that map, reward and dice picks read.
    /// </summary>
    private static readonly System.Random shakeRandom = new System.Random(0);

    private const float DEFAULT_SHAKE_DURATION = 0.3f;
    private const float DEFAULT_SHAKE_POWER = 0.1f;

    /// <summary>
    /// A curve from (0, 0) to (1, 1), so v equals t.
    /// </summary>
    public static AnimationCurve LinearCurve()
    {
        return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    }

    #region CurveRoutine

    public static IEnumerator CurveRoutine(float duration, Action<float, float> action)
    {
        return CurveRoutine(duration, LinearCurve(), action, null, false);
    }

    public static IEnumerator CurveRoutine(float duration, Action<float, float> action, Action endAction)
    {
        return CurveRoutine(duration, LinearCurve(), action, endAction, false);
    }

    public static IEnumerator CurveRoutine(float duration, AnimationCurve curve, Action<float, float> action)
    {
        return CurveRoutine(duration, curve, action, null, false);
    }

    public static IEnumerator CurveRoutine(float duration, AnimationCurve curve, Action<float, float> action, bool isRealtime)
    {
        return CurveRoutine(duration, curve, action, null, isRealtime);
    }

    public static IEnumerator CurveRoutine(float duration, AnimationCurve curve, Action<float, float> action, Action endAction)
    {
        return CurveRoutine(duration, curve, action, endAction, false);
    }

    /// <summary>
    /// Calls action(t, v) once per frame, t being the elapsed fraction of duration (0 to 1) and v
    /// the curve's value at t, then once more with t = 1 before endAction runs. Time is scaled
    /// unless isRealtime is set. A duration of zero or less goes straight to t = 1. A missing
    /// curve counts as linear.
    /// </summary>
    public static IEnumerator CurveRoutine(float duration, AnimationCurve curve, Action<float, float> action, Action endAction, bool isRealtime)
    {
        float elapsed = 0f;

        while (elapsed < duration)
        {
            float t = elapsed / duration;
            action?.Invoke(t, EvaluateCurve(curve, t));
            yield return null;
            elapsed += isRealtime ? Time.unscaledDeltaTime : Time.deltaTime;
        }

        action?.Invoke(1f, EvaluateCurve(curve, 1f));
        endAction?.Invoke();
    }

    private static float EvaluateCurve(AnimationCurve curve, float t)
    {
        return curve != null ? curve.Evaluate(t) : t;
    }

    #endregion

    #region Shake

    public static Coroutine ShakeRoutine(MonoBehaviour host, Transform target, float duration = DEFAULT_SHAKE_DURATION, float power = DEFAULT_SHAKE_POWER)
    {
        return host.StartCoroutine(ShakeRoutineEnumerator(target, duration, power));
    }

    /// <summary>
    /// Offsets the target's local position by a random amount up to power, fading to nothing over
    /// duration, then puts it back where it was when the shake began. Stopping it early leaves
    /// the last offset, so the caller restores the position itself.
    /// </summary>
    public static IEnumerator ShakeRoutineEnumerator(Transform target, float duration, float power, Action endAction = null)
    {
        Vector3 startLocalPosition = target.localPosition;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            float strength = power * (1f - elapsed / duration);
            target.localPosition = startLocalPosition + new Vector3(RandomOffset(strength), RandomOffset(strength), 0f);
            yield return null;
            elapsed += Time.deltaTime;
        }

        target.localPosition = startLocalPosition;

        endAction?.Invoke();
    }

    private static float RandomOffset(float strength)
    {
        return (float)(shakeRandom.NextDouble() * 2.0 - 1.0) * strength;
    }

    #endregion

    /// <summary>
    /// Waits until func returns true, then delay more seconds, then runs the action.
    /// </summary>
    public static Coroutine WaitUntil(MonoBehaviour host, Func<bool> func, float delay, UnityAction action)
    {
        return host.StartCoroutine(WaitUntilRoutine(func, delay, action));
    }

    private static IEnumerator WaitUntilRoutine(Func<bool> func, float delay, UnityAction action)
    {
        yield return new WaitUntil(func);

        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        action?.Invoke();
    }
}
