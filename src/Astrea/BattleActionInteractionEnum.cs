/*
 * Ways a battle action can interact, with NONE as the no-interaction value.
 */
namespace Astrea
{
    public enum BattleActionInteractionEnum
    {
        PURIFY,
        CORRUPT,
        MANDATORY,
        SEAREQUIEM,
        AERIALNEEDLE,
        NONE
    }
}
