using UnityEngine;

public static class RangedIntExtensions
{
    /// <summary>
    /// A seeded random whole number from minValue to maxValue, both included.
    /// </summary>
    public static int Random(this RangedInt range)
    {
        return UnityEngine.Random.Range(range.minValue, range.maxValue + 1);
    }
}
