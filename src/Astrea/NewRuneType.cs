/*
 * Ways to apply a new rune: add it, or replace one rune, a specific rune or all runes.
 */
namespace Astrea
{
    public enum NewRuneType
    {
        AddRune,
        ReplaceRune,
        ReplaceSpecificRune,
        ReplaceAllRunes
    }
}
