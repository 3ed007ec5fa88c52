/*
 * 2D vector helpers: a visibility test against the main camera's viewport, quarter-turn rotations,
 * in-place negation and conversion to Vector3.
 */
using UnityEngine;

public static class Vector2Extensions
{
	/// <summary>
	/// The margins widen the 0 to 1 viewport: with xbounds 0.1, x from -0.1 to 1.1 counts as
	/// visible.
	/// </summary>
	public static bool CheckIfNotVisible (this Vector2 v, float xbounds, float ybounds)
	{
		Vector2 vpPos = Camera.main.WorldToViewportPoint (v);

		return vpPos.x < (-xbounds) || vpPos.x > (1 + xbounds) || vpPos.y < (-ybounds) || vpPos.y > (1 + ybounds);
	}

	public static Vector2 Rotate90CW (this Vector2 dir)
	{
		// Example: (1, 0) becomes (0, -1).
		return new Vector2 (dir.y, -dir.x);
	}

	public static Vector2 Rotate90CCW (this Vector2 dir)
	{
		return new Vector2 (-dir.y, dir.x);
	}

	public static void Invert (this ref Vector2 vector)
	{
		vector.x = -vector.x;
		vector.y = -vector.y;
	}

	/// <summary>
	/// The result's z is 0.
	/// </summary>
	public static Vector3 ConvertToVector3 (this Vector2 vector)
	{
		return new Vector3 (vector.x, vector.y, 0);
	}
}
