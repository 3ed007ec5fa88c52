/*
 * Formats a number of seconds as a zero-padded MM:SS string; minutes are not capped, so 6000 gives
 * "100:00".
 */
using UnityEngine;

public static class FloatExtensions
{
    /// <summary>
    /// Converts 'value' seconds to MM:SS format.
    /// </summary>
    public static string ConvertTimeToString(this float f)
    {
        int min = (int)f / 60;
        string displayMin = min.ToString();
        int sec = (int)f % 60;
        string displaySec = sec.ToString("f0");

        if (min < 10) { displayMin = "0" + displayMin; }
        // Fractions are truncated: 75.5 gives min 1 and sec 15, so "01:15", and 120 gives "02:00".
        if (f % 60 == 0) { displaySec = "00"; }
        else if (sec < 10) { displaySec = "0" + displaySec; }

        return displayMin + ":" + displaySec;
    }
}
