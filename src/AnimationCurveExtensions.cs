/*
 * Gives a curve's length as the time of its last key; a curve with no keys throws here.
 */
using UnityEngine;

public static class AnimationCurveExtensions
{
    public static float GetLength(this AnimationCurve c)
    {
        return c.keys[c.length - 1].time;
    }
}
