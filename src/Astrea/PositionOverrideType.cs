/*
 * Placement override: bottom, right or left.
 */
namespace Astrea
{
    public enum PositionOverrideType
    {
        BOTTOM, RIGHT, LEFT
    }
}
