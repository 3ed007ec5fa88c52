using System.Collections.Generic;
using UnityEngine;

public static class ArrayExtensions
{
	/// <summary>
	/// Recreates a full duplicate of an array.
	/// </summary>
	public static T[] Duplicate<T>(this T[] array)
	{
		// This is a shallow copy: reference-type elements are shared with the source.
		T[] output = new T[array.Length];

		for (int i = 0; i < array.Length; i++)
		{
			output[i] = array[i];
		}

		return output;
	}

	/// <summary>
	/// Recreates a full duplicate of an array.
	/// </summary>
	public static List<T> DuplicateAsList<T>(this T[] array)
	{
		List<T> output = new List<T>();

		for (int i = 0; i < array.Length; i++)
		{
			output.Add(array[i]);
		}

		return output;
	}


	/// <summary>
	/// A more streamlined method for picking a random element from an array.<br>
	/// Returns the selected element</br> 
	/// </summary>
	public static T PickRandom<T>(this T[] array)
	{
		// The int overload excludes the max, so the index is 0..Length-1. An empty array throws.
		int rand = Random.Range(0, array.Length);
		return array[rand];
	}
}
