using UnityEngine.Localization.SmartFormat;

/// <summary>
/// Text helpers used to splice localized sentences into one another.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// The text with its first character in lower case, e.g. "Purify 3" becomes "purify 3", so it
    /// can continue a sentence. Null or empty text is returned as it is.
    /// </summary>
    public static string LowercaseFirst(this string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        return char.ToLowerInvariant(text[0]) + text.Substring(1);
    }

    /// <summary>
    /// The text with its first character in upper case. Null or empty text is returned as it is.
    /// </summary>
    public static string UppercaseFirst(this string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        return char.ToUpperInvariant(text[0]) + text.Substring(1);
    }

    /// <summary>
    /// The text without its last character (usually the closing full stop), so another phrase can
    /// follow it. Null or empty text is returned as it is.
    /// </summary>
    public static string RemoveLast(this string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        return text.Substring(0, text.Length - 1);
    }

    /// <summary>
    /// Fills the SmartFormat placeholders of this text with the arguments.
    /// </summary>
    public static string Smart(this string format, params object[] args)
    {
        return UnityEngine.Localization.SmartFormat.Smart.Format(format, args);
    }

    /// <summary>
    /// The TextMeshPro tag that shows the sprite of this name inline, e.g. &lt;sprite name="Orb"&gt;.
    /// </summary>
    public static string GetSpriteText(string spriteName)
    {
        return "<sprite name=\"" + spriteName + "\">";
    }
}
