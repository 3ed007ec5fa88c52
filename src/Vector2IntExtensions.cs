/*
 * Converts an integer 2D vector to a float Vector2, component by component.
 */
using UnityEngine;

public static class Vector2IntExtensions
{
	public static Vector2 ConvertToVector2FromVector2Int (this Vector2Int v)
	{
		return new Vector2 (v.x, v.y);
	}
}
