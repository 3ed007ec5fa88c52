/*
 * Null-safe invocation for a UnityAction, and an active-state toggle for a GameObject.
 */
using UnityEngine;
using UnityEngine.Events;

public static class UnityActionExtensions
{
	public static void Execute (this UnityAction a)
	{
		if (a != null) {
			a();
		}
	}
	
	public static void Toggle (this GameObject o)
	{
		o.SetActive (!o.activeSelf);
	}
}
