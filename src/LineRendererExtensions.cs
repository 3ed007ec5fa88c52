using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class LineRendererExtensions
{
	/// <summary>
	/// Sets a line renderer's alpha keys to a consistent value.
	/// </summary>
	public static void SetAlphaKeys(this LineRenderer renderer, float targetAlpha)
	{
		// Edited keys only take effect once written back to the gradient and the gradient back to
		// the renderer.
		Gradient g = renderer.colorGradient;
		GradientAlphaKey[] a = g.alphaKeys;
		for (int i = 0; i < renderer.colorGradient.alphaKeys.Length; i++)
		{
			a[i].alpha = targetAlpha;
		}
		g.alphaKeys = a;
		renderer.colorGradient = g;
	}

	/// <summary>
	/// Fades a line renderer's alpha keys from current value to target value over a given time, using an optional AnimationCurve to modulate the rate of change.
	/// </summary>
	public static IEnumerator FadeLine(this LineRenderer renderer, float targetAlpha, float duration, AnimationCurve curve)
	{
		// This method returns without yielding, so the starting alphas are captured at call time,
		// not when the coroutine first runs.
		Gradient gradient = renderer.colorGradient;
		GradientAlphaKey[] startingAlphaKeys = gradient.alphaKeys;
		// A second read of alphaKeys, so newAlphaKeys can change while startingAlphaKeys keeps the
		// original values.
		GradientAlphaKey[] newAlphaKeys = gradient.alphaKeys;

		return CoroutineUtility.CurveRoutine(
			duration,
			curve,
			(float t, float v) =>
			{
				for (int i = 0; i < renderer.colorGradient.alphaKeys.Length; i++)
				{
					// v = 0 keeps the starting alpha and v = 1 reaches targetAlpha. Mathf.Lerp
					// clamps curve values outside [0, 1].
					newAlphaKeys[i].alpha = Mathf.Lerp(startingAlphaKeys[i].alpha, targetAlpha, v);
					gradient.alphaKeys = newAlphaKeys;
					renderer.colorGradient = gradient;
				}
			});
	}

	/// <summary>
	/// Fades a line renderer's alpha keys from current value to target value over a given time, at a constant rate of change.
	/// </summary>
	public static IEnumerator FadeLine(this LineRenderer renderer, float targetAlpha, float duration)
	{
		Gradient gradient = renderer.colorGradient;
		GradientAlphaKey[] startingAlphaKeys = gradient.alphaKeys;
		GradientAlphaKey[] newAlphaKeys = gradient.alphaKeys;

		return CoroutineUtility.CurveRoutine(
			duration,
			(float t, float v) =>
			{
				for (int i = 0; i < renderer.colorGradient.alphaKeys.Length; i++)
				{
					newAlphaKeys[i].alpha = Mathf.Lerp(startingAlphaKeys[i].alpha, targetAlpha, v);
					gradient.alphaKeys = newAlphaKeys;
					renderer.colorGradient = gradient;
				}
			});
	}

	/// <summary>
	/// Fades a line renderer's alpha keys from current value to target value and back over a given time, at a constant rate of change.
	/// </summary>
	public static IEnumerator BlinkLine(this LineRenderer renderer, float targetAlpha, float duration, int cycles)
	{
		// This is an iterator, so unlike FadeLine it captures the starting alphas when it first
		// runs.
		Gradient gradient = renderer.colorGradient;
		GradientAlphaKey[] startingAlphaKeys = gradient.alphaKeys;
		GradientAlphaKey[] newAlphaKeys = gradient.alphaKeys;

		// The curve goes 0→1→0, so each cycle reaches targetAlpha at half duration and returns to
		// the starting alphas. Duration is per cycle: 3 cycles of 0.5 s take 1.5 s.
		AnimationCurve curve = new AnimationCurve();
		curve.AddKey(0f, 0f);
		curve.AddKey(0.5f, 1f);
		curve.AddKey(1f, 0f);

		// A cycles value of zero or less does nothing.
		for (int i = 0; i < cycles; i++)
		{
			// Yielding the nested routine makes the cycles run one after another.
			yield return CoroutineUtility.CurveRoutine(
				duration,
				curve,
				(float t, float v) =>
				{
					for (int j = 0; j < renderer.colorGradient.alphaKeys.Length; j++)
					{
						newAlphaKeys[j].alpha = Mathf.Lerp(startingAlphaKeys[j].alpha, targetAlpha, v);
						gradient.alphaKeys = newAlphaKeys;
						renderer.colorGradient = gradient;
					}
				});
		}
	}
}
