using UnityEngine;

public static class ColorExtensions
{
	/// <summary>
	/// Sets color alpha parameter.
	/// </summary>
	public static Color SetAlpha(this Color c, float alpha)
	{
		// Color is a struct, so the caller's colour is unchanged; only the return value carries
		// the new alpha.
		c = new Color(c.r, c.g, c.b, alpha);
		return c;
	}

	/// <summary>
	/// Creates a color with a random RGB value and specified alpha (optional).
	/// </summary>
	public static Color RandomColor(float alpha)
	{
		// Each channel is picked independently in [0, 1].
		return new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), alpha);
	}
}
