/*
 * Stages of a die, from waiting to roll through the hand and dragging to the cast spaces and the
 * trips back to the hand.
 */
namespace Astrea
{
    public enum DiceState
    {
        WaitingToBeRolled,
        Rolling,
        FinishedRolling,
        OnHand,
        Dragged,
        ReturningToHandAfterDrag,
        OnBattleActionCastSpace,
        OnDiceTargetCastSpace,
        ReturningToHandAfterDiceCastSpace,
        ReturningToHandAfterTargetSpace
    }
}
