using UnityEngine;

/// <summary>
/// Stores a Range as a minValue and a maxValue
/// </summary>
[System.Serializable]
public struct RangedInt
{
    /// <summary>
    /// No ordering between min and max is enforced.
    /// </summary>
    public int minValue;
    public int maxValue;
}
