/*
 * Modifiers that alter a purify or corrupt step; NONE is value zero, so it is the default.
 */
namespace Astrea
{
    public enum CorruptionPurifyModifierEnum
    {
        NONE,
        PIERCE,
        AFFLICTIONRELIEF,
        ANCHORJUDGEMENTINFINITY,
        HEALBOT,
        ANOMALY,
        FORCEFULSTREAM,
        CANTBEINCREASEDCORRUPTION,
        RANDOMPURIFYRANDOMCONFUSE,
        ELDRITCHCONNECTIONINFINITY,
    }
}
