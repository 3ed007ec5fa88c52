/*
 * Names three ways a purified animal is shown: fleeing, staying or vanishing.
 */
namespace Astrea
{
    public enum AnimalPurifiedAnimation
    {
        FleeAway,
        StayInPlace,
        Vanish
    }
}
