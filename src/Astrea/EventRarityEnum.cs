/*
 * Rarity buckets for events: two battle kinds, common and rare.
 */
namespace Astrea
{
    public enum EventRarityEnum
    {
        BATTLE, HARDBATTLE, COMMON, RARE
    }
}
