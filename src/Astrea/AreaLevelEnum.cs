/*
 * Seven area level kinds: three ordered levels, a boss, and location or shuffle variants.
 */
namespace Astrea
{
    public enum AreaLevelEnum
    {
        FIRST, 
        SECOND,
        THIRD,
        BOSS,
        LOCATION,
        FIXEDLOCATION,
        SHUFFLE
    }
}
