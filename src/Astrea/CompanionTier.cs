/*
 * Companion tiers: starter, common, rare and character.
 */
namespace Astrea
{
    public enum CompanionTier
    {
        STARTER,
        COMMON,
        RARE,
        CHARACTER
    }
}
