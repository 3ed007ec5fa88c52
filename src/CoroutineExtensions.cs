using System.Collections.Generic;
using UnityEngine;

public static class CoroutineExtensions
{
	/// <summary>
	/// Pushes a coroutine reference into a coroutine array.
	/// </summary>
	/// <param name="array"> Coroutine array to extend.</param>
	/// <param name="newElement">Coroutine to add to the array.</param>
	/// <returns></returns>
	public static Coroutine[] ExtendArray(this Coroutine[] array, Coroutine newElement)
	{
		// Null counts as empty, so the first push can start from an unassigned field.
		if (array == null)
		{
			array = new Coroutine[0];
		}
		// A new array is returned every time; the caller must store the result.
		List<Coroutine> tempCoroutineList = new List<Coroutine>(array);
		tempCoroutineList.Add(newElement);
		return tempCoroutineList.ToArray();
	}

	/// <summary>
	/// Stops all coroutines held in the given array.
	/// </summary>
	public static void StopAll(this Coroutine[] array, MonoBehaviour stopperScript)
	{
		// Entries are not removed afterwards.
		for (int i = 0; i < array.Length; i++)
		{
			stopperScript.StopCoroutine(array[i]);
		}
	}
}
