/*
 * Fades and blinks a UI Image's alpha or color, or a MeshRenderer's material color. Each method
 * hands CoroutineUtility.CurveRoutine a callback that lerps between two values by v. The methods
 * return IEnumerators that the caller must iterate, for example with StartCoroutine, and nothing
 * changes until then. Blinks build a 0-1-0 curve and yield one routine per cycle, so each cycle
 * goes out to the target and back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public static class UIImageExtensions
{
	/// <summary>
	/// Color is a struct, so the color is read, changed and assigned back whole; assigning
	/// renderer.color.a directly would not compile.
	/// </summary>
	public static void SetAlpha (this Image renderer, float alpha)
	{
		renderer.color = renderer.color.SetAlpha (alpha);
	}

	/// <summary>
	/// Example: a sprite rect of 16 by 8 with ratio 2 sizes the RectTransform to 32 by 16.
	/// </summary>
	public static void SetSprite (this Image renderer, Sprite sprite, int ratio)
	{
		RectTransform rectTransform = renderer.GetComponent<RectTransform> ();
		renderer.sprite = sprite;
		rectTransform.sizeDelta = new Vector2 (sprite.rect.width * ratio, sprite.rect.height * ratio);
	}

	/// <summary>
	/// Not an iterator, so startingAlpha is read at call time, not when the fade starts running.
	/// Example: a fade from alpha 1 to target 0 at v = 0.25 sets alpha 0.75.
	/// </summary>
	public static IEnumerator FadeSprite (this Image renderer, float targetAlpha, float duration, AnimationCurve curve)
	{
		float startingAlpha = renderer.Alpha();
		return CoroutineUtility.CurveRoutine (duration, curve, (t, v) => {
			renderer.SetAlpha (Mathf.Lerp (startingAlpha, targetAlpha, v));
		});
	}

	/// <summary>
	/// Same fade, with isRealtime passed on to the curve routine.
	/// </summary>
	public static IEnumerator FadeSprite (this Image renderer, float targetAlpha, float duration, AnimationCurve curve, bool isRealtime)
	{
		float startingAlpha = renderer.Alpha();
		return CoroutineUtility.CurveRoutine (duration, curve, (t, v) => {
			renderer.SetAlpha (Mathf.Lerp (startingAlpha, targetAlpha, v));
		}, isRealtime);
	}

	/// <summary>
	/// Same fade, with endAction and a false flag passed on to the curve routine.
	/// </summary>
	public static IEnumerator FadeSprite (this Image renderer, float targetAlpha, float duration, AnimationCurve curve, System.Action endAction)
	{
		float startingAlpha = renderer.Alpha();
		return CoroutineUtility.CurveRoutine (duration, curve, (t, v) => {
			renderer.SetAlpha (Mathf.Lerp (startingAlpha, targetAlpha, v));
		}, endAction, false);
	}

	/// <summary>
	/// No curve is passed here, so v is whatever CurveRoutine supplies without one.
	/// </summary>
	public static IEnumerator FadeSprite (this Image renderer, float targetAlpha, float duration)
	{
		float startingAlpha = renderer.Alpha();
		return CoroutineUtility.CurveRoutine (duration, (t, v) => {
			renderer.SetAlpha (Mathf.Lerp (startingAlpha, targetAlpha, v));
		});
	}

	public static IEnumerator FadeSprite (this Image renderer, float targetAlpha, float duration, System.Action endAction)
	{
		float startingAlpha = renderer.Alpha();
		return CoroutineUtility.CurveRoutine (duration, (t, v) => {
			renderer.SetAlpha (Mathf.Lerp (startingAlpha, targetAlpha, v));
		}, endAction);
	}

	/// <summary>
	/// This is an iterator, so startingAlpha is read on the first iteration, not at call time as in
	/// FadeSprite. The curve peaks at 1 halfway, so each cycle lerps to targetAlpha and back to
	/// startingAlpha. Unity finishes each yielded routine before the next cycle starts. When cycles
	/// is 0 or less, nothing is yielded.
	/// </summary>
	public static IEnumerator BlinkSprite (this Image renderer, float targetAlpha, float duration, int cycles)
	{
		float startingAlpha = renderer.Alpha();
		AnimationCurve curve = new AnimationCurve ();
		curve.AddKey (0.0f, 0.0f);
		curve.AddKey (0.5f, 1.0f);
		curve.AddKey (1.0f, 0.0f);

		for (int i = 0; i < cycles; i++) {
			yield return CoroutineUtility.CurveRoutine (duration, curve, (t, v) => {
				Debug.Log(v);
				renderer.SetAlpha (Mathf.Lerp (startingAlpha, targetAlpha, v));
			});
		}
	}

	/// <summary>
	/// Takes startingAlpha from the caller instead of reading the Image's current alpha.
	/// </summary>
	public static IEnumerator BlinkSprite (this Image renderer, float startingAlpha, float targetAlpha, float duration, int cycles)
	{
		AnimationCurve curve = new AnimationCurve ();
		curve.AddKey (0.0f, 0.0f);
		curve.AddKey (0.5f, 1.0f);
		curve.AddKey (1.0f, 0.0f);

		for (int i = 0; i < cycles; i++) {
			yield return CoroutineUtility.CurveRoutine (duration, curve, (t, v) => {
				renderer.SetAlpha (Mathf.Lerp (startingAlpha, targetAlpha, v));
			});
		}
	}

	/// <summary>
	/// endAction is handed to each cycle's routine, so with cycles = 3 it is passed three times,
	/// not once at the end.
	/// </summary>
	public static IEnumerator BlinkSprite (this Image renderer, float startingAlpha, float targetAlpha, float duration, int cycles, System.Action endAction)
	{
		int i = 0;
		AnimationCurve curve = new AnimationCurve ();
		curve.AddKey (0.0f, 0.0f);
		curve.AddKey (0.5f, 1.0f);
		curve.AddKey (1.0f, 0.0f);

		while (i < cycles) {
			
			yield return CoroutineUtility.CurveRoutine (duration, curve, (t, v) => {
				renderer.SetAlpha (Mathf.Lerp (startingAlpha, targetAlpha, v));
			}, endAction, false);
			i++;
		}
	}

	/// <summary>
	/// Same blink, with isRealtime passed to each cycle's routine.
	/// </summary>
	public static IEnumerator BlinkSprite (this Image renderer, float startingAlpha, float targetAlpha, float duration, int cycles, bool isRealtime)
	{
		AnimationCurve curve = new AnimationCurve ();
		curve.AddKey (0.0f, 0.0f);
		curve.AddKey (0.5f, 1.0f);
		curve.AddKey (1.0f, 0.0f);

		for (int i = 0; i < cycles; i++) {
			yield return CoroutineUtility.CurveRoutine (duration, curve, (t, v) => {
				renderer.SetAlpha (Mathf.Lerp (startingAlpha, targetAlpha, v));
			}, isRealtime);
		}
	}

	/// <summary>
	/// Reading renderer.material gives this renderer its own material instance. Color.Lerp works
	/// per channel, so red to white at v = 0.5 gives (1, 0.5, 0.5, 1).
	/// </summary>
	public static IEnumerator BlinkSpriteColor (this MeshRenderer renderer, Color startingColor, Color targetColor, float duration, int cycles, System.Action endAction)
	{
		int i = 0;
		AnimationCurve curve = new AnimationCurve ();
		curve.AddKey (0.0f, 0.0f);
		curve.AddKey (0.5f, 1.0f);
		curve.AddKey (1.0f, 0.0f);

		while (i < cycles) {

			yield return CoroutineUtility.CurveRoutine (duration, curve, (t, v) => {
				renderer.material.color = Color.Lerp (startingColor, targetColor, v);
			}, endAction, false);
			i++;
		}
	}
	/// <summary>
	/// Image version: it lerps the whole color and hands endAction to each cycle.
	/// </summary>
	public static IEnumerator BlinkSpriteColor (this Image renderer, Color startingColor, Color targetColor, float duration, int cycles, System.Action endAction)
	{
		int i = 0;
		AnimationCurve curve = new AnimationCurve ();
		curve.AddKey (0.0f, 0.0f);
		curve.AddKey (0.5f, 1.0f);
		curve.AddKey (1.0f, 0.0f);

		while (i < cycles) {

			yield return CoroutineUtility.CurveRoutine (duration, curve, (t, v) => {
				renderer.color = Color.Lerp (startingColor, targetColor, v);
			}, endAction, false);
			i++;
		}
	}

	/// <summary>
	/// Same Image color blink, with no end callback.
	/// </summary>
	public static IEnumerator BlinkSpriteColor (this Image renderer, Color startingColor, Color targetColor, float duration, int cycles)
	{
		int i = 0;
		AnimationCurve curve = new AnimationCurve ();
		curve.AddKey (0.0f, 0.0f);
		curve.AddKey (0.5f, 1.0f);
		curve.AddKey (1.0f, 0.0f);

		while (i < cycles) {

			yield return CoroutineUtility.CurveRoutine (duration, curve, (t, v) => {
				renderer.color = Color.Lerp (startingColor, targetColor, v);
			});
			i++;
		}
	}

	/// <summary>
	/// The Image color's alpha channel, which FadeSprite and the first BlinkSprite read as their
	/// starting point.
	/// </summary>
	public static float Alpha (this Image renderer) => renderer.color.a;
}
