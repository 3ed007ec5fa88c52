/*
 * Seeds UnityEngine.Random from the clock and provides coin-flip and ratio chance helpers.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class ExtRandom
{
    public static void RandomizeSeed()
    {
        int divisor = DateTime.Now.Day - (int)DateTime.Now.DayOfWeek * DateTime.Now.DayOfYear;
        if (divisor == 0) { divisor = 1; }
        Random.InitState(Math.Abs(((int)(DateTime.Now.Ticks % 2147483648L) - (int)(Time.realtimeSinceStartup + 2000f)) / divisor));
        // Reseeds from a mix of values drawn with the first seed, the tick count and the time
        // since startup.
        Random.InitState(Math.Abs((int)((Random.value * (double)DateTime.Now.Ticks * Random.Range(0, 2) + Random.value * Time.realtimeSinceStartup * Random.Range(1f, 3f)) % int.MaxValue) + 1));
    }

    public static bool SplitChance()
    {
        // Random.Range(0, 2) returns 0 or 1, so this is true about half the time.
        if (Random.Range(0, 2) != 0) { return false; }
        else { return true; }
    }

    public static bool Chance(int nProbabilityFactor, int nProbabilitySpace)
    {
        // True with probability factor/space; for example, Chance(3, 10) is true when the draw
        // from 0..9 is 0, 1 or 2.
        if (Random.Range(0, nProbabilitySpace) >= nProbabilityFactor) { return false; }
        else { return true; }
    }
}
