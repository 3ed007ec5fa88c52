using UnityEngine;

/// <summary>
/// Stores a Range as a minValue and a maxValue
/// </summary>
[System.Serializable]
public struct RangedFloat
{
    /// <summary>
    /// No ordering between min and max is enforced.
    /// </summary>
    public float minValue;
    public float maxValue;
}
