using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Colour, alpha and shader-value helpers for renderers. The property-block methods write through
/// the given MaterialPropertyBlock, so the shared material stays untouched.
/// </summary>
public static class RendererExtensions
{
    private const string COLOR_PROPERTY = "_Color";

    #region Property block

    public static void SetRendererFloat(this Renderer renderer, MaterialPropertyBlock materialPropertyBlock, string propertyName, float value)
    {
        renderer.GetPropertyBlock(materialPropertyBlock);
        materialPropertyBlock.SetFloat(propertyName, value);
        renderer.SetPropertyBlock(materialPropertyBlock);
    }

    public static void SetRendererColor(this Renderer renderer, MaterialPropertyBlock materialPropertyBlock, Color color)
    {
        renderer.GetPropertyBlock(materialPropertyBlock);
        materialPropertyBlock.SetColor(COLOR_PROPERTY, color);
        renderer.SetPropertyBlock(materialPropertyBlock);
    }

    /// <summary>
    /// Tweens the block's colour from startColor to targetColor over duration, then runs
    /// endAction.
    /// </summary>
    public static IEnumerator FadeRendererColor(this Renderer renderer, MaterialPropertyBlock materialPropertyBlock, Color startColor, Color targetColor, float duration, Action endAction = null)
    {
        return CoroutineUtility.CurveRoutine(duration, (t, v) =>
        {
            renderer.SetRendererColor(materialPropertyBlock, Color.Lerp(startColor, targetColor, v));
        }, endAction);
    }

    /// <summary>
    /// Tweens a float shader value of the block from startValue to targetValue over duration,
    /// along the curve (linear when none is given).
    /// </summary>
    public static IEnumerator TweenFadeRendererFloat(this Renderer renderer, MaterialPropertyBlock materialPropertyBlock, string propertyName, float startValue, float targetValue, float duration, AnimationCurve curve = null)
    {
        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            renderer.SetRendererFloat(materialPropertyBlock, propertyName, Mathf.Lerp(startValue, targetValue, v));
        });
    }

    /// <summary>
    /// Sets the block's colour to white with the given alpha, the tint used for skeleton meshes.
    /// </summary>
    public static void SetAlpha(this MeshRenderer renderer, float alpha, MaterialPropertyBlock materialPropertyBlock)
    {
        renderer.SetRendererColor(materialPropertyBlock, new Color(1f, 1f, 1f, alpha));
    }

    /// <summary>
    /// Fades the block's alpha (white tint) from its current value to targetAlpha. The starting
    /// alpha is read when this is called.
    /// </summary>
    public static IEnumerator FadeSprite(this MeshRenderer renderer, MaterialPropertyBlock materialPropertyBlock, float targetAlpha, float duration, AnimationCurve curve)
    {
        renderer.GetPropertyBlock(materialPropertyBlock);
        float startingAlpha = materialPropertyBlock.GetColor(COLOR_PROPERTY).a;
        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            renderer.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v), materialPropertyBlock);
        });
    }

    #endregion

    #region SpriteRenderer

    public static void SetAlpha(this SpriteRenderer renderer, float alpha)
    {
        renderer.color = renderer.color.SetAlpha(alpha);
    }

    /// <summary>
    /// Fades the sprite's colour alpha to targetAlpha. The starting alpha is read when this is
    /// called.
    /// </summary>
    public static IEnumerator FadeSprite(this SpriteRenderer renderer, float targetAlpha, float duration, AnimationCurve curve)
    {
        float startingAlpha = renderer.color.a;
        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            renderer.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
        });
    }

    #endregion
}
