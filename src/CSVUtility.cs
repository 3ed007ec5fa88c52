/*
 * Parses CSV cell text into ints, floats or strings. A multi-value cell is split on ';', '-' or
 * '/', with spaces optionally stripped first, and each part is parsed. Int parsing first swaps the
 * literal text "null" for Astrea.EffectsValues.NO_VALUE_STRING, and any failed parse leaves 0.
 */
using System.Globalization;
using UnityEngine;

public static class CSVUtility
{
    public static void TryParseInt(string input, out int output)
    {
        if (input == "null") { input = Astrea.EffectsValues.NO_VALUE_STRING; }
        // The bool result is discarded, so text that will not parse leaves output at 0.
        int.TryParse(input, out output);
    }

    public static void TryParseMultipleValuesCell(string input, out int[] output, bool noSpace)
    {
        // When the split returns null for a "--" cell, reading its Length throws.
        string[] splitString = SplitMultipleValuesCell(input, noSpace);
        output = new int[splitString.Length];
        for (int i = 0; i < splitString.Length; i++)
        {
            if (splitString[i] == "null") { splitString[i] = Astrea.EffectsValues.NO_VALUE_STRING; }
            int.TryParse(splitString[i], out output[i]);
        }
    }
    public static void TryParseMultipleValuesCell(string input, out string[] output, bool noSpace)
    {
        output = SplitMultipleValuesCell(input, noSpace);
    }
    public static void TryParseMultipleValuesCell(string input, out float[] output, bool noSpace)
    {
        string[] splitString = SplitMultipleValuesCell(input, noSpace);
        output = new float[splitString.Length];
        for (int i = 0; i < splitString.Length; i++)
        {
            // There is no "null" substitution here. The parse uses the invariant culture, and a
            // failure gives 0.
            float.TryParse(splitString[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out output[i]);
        }
    }
    static string[] SplitMultipleValuesCell(string input, bool noSpace)
    {
        string[] output;

        // Splitting "1--2" on '-' would give "1", "", "2"; such a cell is logged and returns null
        // instead.
        if (input.Contains("--"))
        {
            Debug.Log("Wrong delimiter");
            return null;
        }

        if (noSpace)
        {
            // Because '-' is a delimiter, "-5;3" splits into "", "5", "3", so a leading minus sign
            // is lost.
            output = input.Replace(" ", "").Split(';', '-', '/'); // remove spaces
        }
        else
        {
            output = input.Split(';', '-', '/');
        }

        return output;
    }
}
