/*
 * Spends the player's other hand dice: it grants astrium scaled by their count, draws the same
 * number of replacements when the pool or discard has dice, discards them without exhausting, and
 * raises an orb move. The die currently being played is left out of the count. The action queue is
 * locked during the cast, and this method unlocks it and resumes the queue itself only when no
 * draw happens.
 */
using Astrea.GameStates;
using GalreNia.Events;
using GalreNia.Variables;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "PredictionConvergence", menuName = "Data/Battle/Battle Actions/Orion/PredictionConvergence Action")]
    public class PredictionConvergenceAction : StarRequirementAction {
        [Header("Event")]
        [SerializeField] private ListDiceInstanceEvent OnDiscardUsedDicesWithoutExhaust;

        [Header("Draw State")]
        [SerializeField] private DrawDicesState drawDicesState;

        [Header("Dice Holder")]
        [SerializeField] private PlayerDiceHolder playerDiceHolder;

        [Header("Dice Pools")]
        [SerializeField] private PlayerDiceInventoryData dicePool;
        [SerializeField] private PlayerDiceInventoryData discard;

        [Header("Astrium")]
        [SerializeField] private DefaultEffectAction gainAstriumAction;

        [Header("Move Orbs")]
        [SerializeField] private IntEvent OnMoveOrbs;
        [SerializeField] private int moveOrbAmount = 1;
        [SerializeField] private BattleAction moveOrbsAction;

        public DefaultEffectAction GainAstriumAction { get { return gainAstriumAction; } }
        public int MoveOrbAmount { get => moveOrbAmount; }
        public BattleAction MoveOrbsAction { get => moveOrbsAction; }

        /// <summary>
        /// After the base star check passes, casting from the hand needs more than one die there;
        /// otherwise one die is enough.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum) {
            if(!base.CheckConditionToBeCasted(playerHand, diceOwnerEnum)) {
                return false;
            }

            if (playerHand) {
                return playerDiceHolder.handDices.Count > 1;
            }

            return playerDiceHolder.handDices.Count > 0;
        }

        public override void CastAmount(int amount, GameObject source) {
            // Works on a copy of the holder's hand list, so removing the current die changes only
            // this copy.
            List<DiceInstance> handDices = new List<DiceInstance>();
            handDices.AddRange(playerDiceHolder.handDices);

            // Removing this dice from the hand dices
            DiceInstance diceInstanceToRemove = ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance as DiceInstance;

            // If the current action instance is not a die, or is not in hand, Remove leaves the
            // list unchanged.
            handDices.Remove(diceInstanceToRemove);

            ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();

            ReferenceSingleton<GameStateManager>.Instance.SetActionQueueLock(true);

            // Astrium is the other dice count times amount: 4 other dice with amount 2 gives 8,
            // applied to the player object.
            gainAstriumAction.DefaultCast(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, handDices.Count * amount, source, true, true);

            // Computed once and used twice: to decide whether to draw and whether to unlock the
            // queue here.
            bool willDraw = dicePool.GetDicesAmount() > 0 || discard.GetDicesAmount() > 0;

            if (willDraw) {
                drawDicesState.DrawActionCast(handDices.Count);
            }

            OnDiscardUsedDicesWithoutExhaust.Raise(handDices);

            // Move Orbs
            OnMoveOrbs.Raise(moveOrbAmount);

            // With a draw pending the lock stays on; releasing it is not done in this method.
            if (!willDraw) {
                ReferenceSingleton<GameStateManager>.Instance.SetActionQueueLock(false);
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
        }
    }
}
