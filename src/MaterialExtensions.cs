using System.Collections;
using UnityEngine;

/// <summary>
/// Alpha and float-property animation on a material. Callers pass renderer.material, so each
/// renderer animates its own material instance.
/// </summary>
public static class MaterialExtensions
{
    public static void SetAlpha(this Material material, float alpha)
    {
        material.color = material.color.SetAlpha(alpha);
    }

    /// <summary>
    /// Tweens the float property from its current value to targetValue over duration, linearly.
    /// The starting value is read when this is called.
    /// </summary>
    public static IEnumerator TweenFloatProperty(this Material material, string propertyName, float targetValue, float duration)
    {
        float startingValue = material.GetFloat(propertyName);
        return CoroutineUtility.CurveRoutine(duration, (t, v) =>
        {
            material.SetFloat(propertyName, Mathf.Lerp(startingValue, targetValue, v));
        });
    }

    /// <summary>
    /// Tweens the float property from startValue to targetValue over duration, along the curve.
    /// </summary>
    public static IEnumerator TweenFloatProperty(this Material material, string propertyName, float startValue, float targetValue, float duration, AnimationCurve curve)
    {
        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            material.SetFloat(propertyName, Mathf.Lerp(startValue, targetValue, v));
        });
    }

    /// <summary>
    /// Blinks the colour alpha from startingAlpha to targetAlpha and back, once per cycle;
    /// duration is per cycle. The curve shapes each cycle and defaults to 0 → 1 → 0. The colour
    /// is read every frame, so a colour set meanwhile keeps its RGB. Zero or fewer cycles do
    /// nothing.
    /// </summary>
    public static IEnumerator BlinkMaterial(this Material material, float startingAlpha, float targetAlpha, float duration, int cycles, AnimationCurve curve = null)
    {
        if (curve == null)
        {
            curve = new AnimationCurve();
            curve.AddKey(0.0f, 0.0f);
            curve.AddKey(0.5f, 1.0f);
            curve.AddKey(1.0f, 0.0f);
        }

        for (int i = 0; i < cycles; i++)
        {
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                material.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
            });
        }
    }
}
