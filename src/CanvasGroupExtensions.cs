using System.Collections;
using UnityEngine;

public static class CanvasGroupExtensions
{
    /// <summary>
    /// Fades the group's alpha to targetAlpha over duration, along the curve (linear when none is
    /// given), on real time when isRealtime is set. The starting alpha is read when this is
    /// called.
    /// </summary>
    public static IEnumerator FadeCanvasGroupCoroutine(this CanvasGroup canvasGroup, float duration, float targetAlpha, AnimationCurve curve = null, bool isRealtime = false)
    {
        float startingAlpha = canvasGroup.alpha;
        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            canvasGroup.alpha = Mathf.Lerp(startingAlpha, targetAlpha, v);
        }, null, isRealtime);
    }
}
