using System.Collections;
using TMPro;
using UnityEngine;

public static class TextExtensions
{
    /// <summary>
    /// Fades the text's colour alpha to targetAlpha, like UIImageExtensions.FadeSprite does for
    /// images. The starting alpha is read when this is called.
    /// </summary>
    public static IEnumerator FadeSprite(this TMP_Text text, float targetAlpha, float duration, AnimationCurve curve)
    {
        float startingAlpha = text.color.a;
        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            text.color = text.color.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
        });
    }
}
