/*
 * Four outcomes after a new animation: go back, hold it once, loop it, or return to idle.
 */
namespace Astrea
{
    public enum AnimationChangeType
    {
        ReturnToPrevious,
        StayInTheNewAnimationNotLooping,
        StayInTheNewAnimationLooping,
        ReturnToIdleAnimation
    }
}
