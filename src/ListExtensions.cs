using System;
using System.Collections.Generic;

/// <summary>
/// List and array helpers. A random pick or shuffle reads the seeded UnityEngine.Random unless the
/// caller passes useSeededRandom false (the map, shops and rewards seed that generator before their
/// picks, so a run that starts from the same seed repeats them); with false it reads the unseeded
/// RandomUtilities.RNGSingleton, which leaves the seeded stream alone.
/// </summary>
public static class ListExtensions
{
    #region Random

    /// <summary>
    /// A random index in [0, count), from the seeded or the unseeded generator.
    /// </summary>
    private static int RandomIndex(int count, bool useSeededRandom)
    {
        return useSeededRandom ? RandomUtilities.RandomIntWithSeed(count) : RandomUtilities.RandomInt(count);
    }

    /// <summary>
    /// One random element, left in the list; default (null) when the list is empty.
    /// </summary>
    public static T PickRandom<T>(this List<T> list, bool useSeededRandom = true)
    {
        if (list.Count == 0)
        {
            return default;
        }

        return list[RandomIndex(list.Count, useSeededRandom)];
    }

    /// <summary>
    /// Up to amount different elements (by position) in random order, left in the list. Fewer
    /// are returned when the list is shorter.
    /// </summary>
    public static List<T> PickRandom<T>(this List<T> list, int amount, bool useSeededRandom = true)
    {
        return PopRandom(Duplicate(list), amount, useSeededRandom);
    }

    /// <summary>
    /// Removes one random element and returns it; default (null) when the list is empty.
    /// </summary>
    public static T PopRandom<T>(this List<T> list, bool useSeededRandom = true)
    {
        if (list.Count == 0)
        {
            return default;
        }

        int index = RandomIndex(list.Count, useSeededRandom);
        T item = list[index];
        list.RemoveAt(index);
        return item;
    }

    /// <summary>
    /// Removes up to amount random elements and returns them in the order drawn. Fewer are
    /// returned when the list runs out.
    /// </summary>
    public static List<T> PopRandom<T>(this List<T> list, int amount, bool useSeededRandom = true)
    {
        List<T> output = new List<T>();

        for (int i = 0; i < amount && list.Count > 0; i++)
        {
            output.Add(PopRandom(list, useSeededRandom));
        }

        return output;
    }

    /// <summary>
    /// Shuffles the list or array in place.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list, bool useSeededRandom = true)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = RandomIndex(i + 1, useSeededRandom);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    #endregion

    /// <summary>
    /// A new list with the same elements; the elements themselves are shared.
    /// </summary>
    public static List<T> Duplicate<T>(this List<T> list)
    {
        return new List<T>(list);
    }

    /// <summary>
    /// Removes the first element and returns it. An empty list throws.
    /// </summary>
    public static T PopFirst<T>(this List<T> list)
    {
        T item = list[0];
        list.RemoveAt(0);
        return item;
    }

    /// <summary>
    /// The first element. An empty list or array throws.
    /// </summary>
    public static T First<T>(this IList<T> list)
    {
        return list[0];
    }

    /// <summary>
    /// The last element. An empty list or array throws.
    /// </summary>
    public static T Last<T>(this IList<T> list)
    {
        return list[list.Count - 1];
    }

    /// <summary>
    /// Adds the item unless the list already contains it.
    /// </summary>
    public static void AddIfNotAlreadyOnList<T>(this List<T> list, T item)
    {
        if (!list.Contains(item))
        {
            list.Add(item);
        }
    }

    /// <summary>
    /// Runs the action on every element, in order.
    /// </summary>
    public static void InteractThroughItems<T>(this IList<T> list, Action<T> action)
    {
        for (int i = 0; i < list.Count; i++)
        {
            action(list[i]);
        }
    }

    /// <summary>
    /// Removes null entries, including Unity objects that have been destroyed.
    /// </summary>
    public static void RemoveNullObjects<T>(this List<T> list)
    {
        list.RemoveAll(item => item == null || (item is UnityEngine.Object unityObject && unityObject == null));
    }

    /// <summary>
    /// Swaps the elements at the two indexes.
    /// </summary>
    public static void SwitchPlaces<T>(this List<T> list, int firstIndex, int secondIndex)
    {
        T temp = list[firstIndex];
        list[firstIndex] = list[secondIndex];
        list[secondIndex] = temp;
    }
}
