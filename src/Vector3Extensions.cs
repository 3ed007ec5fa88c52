/*
 * 3D vector helpers: viewport visibility against a given camera, z-axis facing angles, quarter
 * turns in the xy plane, negation and z edits. The rotations and the Vector2 conversion discard z.
 */
using UnityEngine;
public static class Vector3Extensions {
	/// <summary>
	/// Converting to Vector2 drops the viewport z, so a point behind the camera is judged only by
	/// its x and y.
	/// </summary>
	public static bool CheckIfNotVisible (this Vector3 v, float xbounds, float ybounds, Camera camera)
	{
		Vector2 vpPos = camera.WorldToViewportPoint(v);

		return (vpPos.x < (- xbounds) || vpPos.x > (1 + xbounds)) || (vpPos.y < (- ybounds) || vpPos.y > (1 + ybounds));
	}
	/// <summary>
	/// Each side has its own margin: leftXBound 0.2 admits x down to -0.2, while rightXBound 0
	/// stops at 1.
	/// </summary>
	public static bool CheckIfNotVisible (this Vector3 v, float leftXBound, float rightXBound, float downYBound,float upYBound, Camera camera)
	{
		Vector2 vpPos = camera.WorldToViewportPoint(v);

		return (vpPos.x < (-leftXBound) || vpPos.x > (1 + rightXBound)) || (vpPos.y < (-downYBound) || vpPos.y > (1 + upYBound));
	}

	/// <summary>
	/// This is a plain static method, not an extension. Example: direction (0, 1) gives 90 degrees,
	/// plus angleFactor, as a rotation about z.
	/// </summary>
	public static Quaternion LookAtTarget (Vector3 targetDirection, int angleFactor)
	{
		float angle = Mathf.Atan2 (targetDirection.y, targetDirection.x) * Mathf.Rad2Deg;

		return Quaternion.Euler(0, 0, angle + angleFactor);
	}

	/// <summary>
	/// Example: (1, 0, 5) gives (0, -1, 0); the result's z is always 0.
	/// </summary>
	public static Vector3 Rotate90CW (this Vector3 dir)
	{
		return new Vector3 (dir.y, -dir.x, 0);
	}

	public static Vector3 Rotate90CCW (this Vector3 dir)
	{
		return new Vector3 (-dir.y, dir.x, 0);
	}

	public static void Invert (this ref Vector3 vector)
	{
		vector.x = -vector.x;
		vector.y = -vector.y;
		vector.z = -vector.z;
	}

	public static Vector2 ConvertToVector2 (this Vector3 vector)
	{
		return new Vector2(vector.x, vector.y);
	}

	public static Vector3 ZeroZ(this Vector3 vector)
	{
		return new Vector3(vector.x, vector.y, 0);
	}

	public static Vector3 SetZ(this Vector3 vector, float z)
	{
		return new Vector3(vector.x, vector.y, z);
	}
}
