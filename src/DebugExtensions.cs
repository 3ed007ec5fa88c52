/*
 * Logs a string only when the caller's verbose flag is set.
 */
using UnityEngine;

public static class DebugExtensions
{
	public static void DebugLogIfVerbose(this string text, bool verbose)
	{
		if (verbose) { Debug.Log(text); }
	}
}
