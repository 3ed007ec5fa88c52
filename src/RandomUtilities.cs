using UnityEngine;
using System;

/// <summary>
/// An assortment of methods that facilitate random chance and random values.
/// </summary>
public static class RandomUtilities
{
    /// <summary>
    /// Non-seeded RNG used throughout the game.
    /// </summary>
    public static System.Random RNGSingleton = new System.Random();

    /// <summary>
    /// Retrieves whether or not a random number between 0-100 falls within the given percentage.
    /// </summary>
    public static bool RandomChance(System.Random rng, int percent)
    {
        // Next excludes 100, so it draws 0..99; percent 25 is true for 0..24, 25 of 100 values.
        // Percent 0 or less never succeeds, 100 or more always does.
        return rng.Next(0, 100) < percent;
    }

    /// <summary>
    /// Retrieves whether or not a random number between 0-100 falls within the given percentage.
    /// </summary>
    public static bool RandomChance(int percent)
    {
        return RandomChance(RNGSingleton, percent);
    }

    /// <summary>
    /// Retrieves a random whole number between 0 and a given integer.
    /// </summary>
    public static int RandomInt(System.Random rng, int maximumInt)
    {
        // Result is in [0, maximumInt); 0 returns 0, and a negative value throws
        // ArgumentOutOfRangeException.
        return rng.Next(0, maximumInt);
    }

    /// <summary>
    /// Retrieves a random whole number between a given range.
    /// </summary>
    public static int RandomInt(System.Random rng, int minimumInt, int maximumInt)
    {
        // maximumInt is exclusive; equal bounds return minimumInt.
        return rng.Next(minimumInt, maximumInt);
    }

    /// <summary>
    /// Retrieves a random whole number between 0 and a given integer.
    /// </summary>
    public static int RandomInt(int maximumInt)
    {
        return RandomInt(RNGSingleton, maximumInt);
    }

    /// <summary>
    /// Retrieves a random whole number between a given range.
    /// </summary>
    public static int RandomInt(int minimumInt, int maximumInt)
    {
        return RandomInt(RNGSingleton, minimumInt, maximumInt);
    }

    /// <summary>
    /// Initiates Unity Engine's RNG service with a common seed. 
    /// </summary>
    public static void SetUnityEngineRandomInitStateSeed(int seed)
    {
        // Reseeds Unity's one global generator; clients match only if they seed alike and make the
        // same calls in the same order.
        UnityEngine.Random.InitState(seed);
    }

    /// <summary>
    /// Returns whether or not a random number between 0-100 falls within the given percentage.
    /// Utilizes seeded RNG, so all clients will receive the same result.
    /// </summary>
    public static bool RandomChanceWithSeed(int percent)
    {
        // Integer Range excludes 100, so the percent rule matches RandomChance.
        return UnityEngine.Random.Range(0, 100) < percent;
    }

    /// <summary>
    /// Retrieves a random whole number between 0 and a given integer.
    /// Utilizes seeded RNG, so all clients will receive the same result.
    /// </summary>
    public static int RandomIntWithSeed(int maximumInt)
    {
        return UnityEngine.Random.Range(0, maximumInt);
    }

    /// <summary>
    /// Retrieves a random whole number between a given range.
    /// Utilizes seeded RNG, so all clients will receive the same result.
    /// </summary>
    public static int RandomIntWithSeed(int minimumInt, int maximumInt)
    {
        return UnityEngine.Random.Range(minimumInt, maximumInt);
    }

    /// <summary>
    /// Retrieves a random decimal number between a given range.
    /// Utilizes seeded RNG, so all clients will receive the same result.
    /// </summary>
    public static float RandomFloatWithSeed(float minimumFloat, float maximumFloat)
    {
        // Unlike the integer overloads, the float Range can return maximumFloat itself.
        return UnityEngine.Random.Range(minimumFloat, maximumFloat);
    }
}
