/*
 * Casts a wrapped action whose amount scales with the number of other dice in hand, then queues a
 * coroutine that ends the player's turn with the calm flag set.
 */
using System.Collections;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "CalmAction", menuName = "Data/Battle/Battle Actions/Calm Action")]
    public class CalmAction : BattleAction
    {
        [SerializeField] private BattleAction battleAction;

        #region Getters / Setters

        public BattleAction BattleAction { get => battleAction; }

        #endregion

        #region Battle

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // The multiplier is dice in hand minus one. For example, amount 2 with 4 dice in hand
            // casts 6, and a hand of one die casts 0.
            battleAction.CastTargetAmount(target, amount * (ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount() - 1), source);
            // The turn end is queued after the pending actions. Entering the queue state then lets
            // the queue process them in order.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfterAction(EndPlayerTurn());
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        /// <summary>
        /// Waits three frames, sets the calm flag, switches to the end-turn state, then keeps the
        /// coroutine alive three more frames.
        /// </summary>
        private IEnumerator EndPlayerTurn()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            // The flag is set before the state switch, so it is already set when the end-turn
            // state is entered.
            ReferenceSingleton<GameStateManager>.Instance.EndPlayerTurnState.SetCalmTriggered();
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.EndPlayerTurnState, false, false);
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
        }

        #endregion
    }
}
