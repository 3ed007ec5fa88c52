/*
 * Targets a player purify omen can have: any target, an enemy or a sentinel.
 */
namespace Astrea
{
    public enum PlayerPurifyOmenType
    {
        ANYTARGET,
        ENEMY,
        SENTINEL
    }
}
