/*
 * Puts a copy of a chosen die's faces onto the copycat die and rolls it again. ActionSelected
 * records the copycat die from the action instance reference. Cast moves the game into the
 * rerolling state and, one frame later, copies the faces of the first chosen die and rolls the
 * copycat die. When that roll ends, the game returns to the choose-action state, either after the
 * hand is laid out again or after the companion animation plays.
 */
using GalreNia;
using GalreNia.Variables;
using System;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "CopycatAction", menuName = "Data/Battle/Battle Actions/Orion/Copycat Action")]
    public class CopycatAction : ChooseDiceAction
    {
        [Header("Action Instance Reference")]
        [SerializeField] private ActionInstanceReference actionInstanceReference;

        [Header("Events")]
        [SerializeField] private GalreNia.Events.VoidEvent OnRollDices;

        /// <summary>
        /// Set in ActionSelected and read by every later step. It is null when the referenced
        /// action instance is not a DiceInstance.
        /// </summary>
        [NonSerialized] private DiceInstance copycatDiceInstance;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // When cast from the player's hand, at least two dice must be held; otherwise one die
            // is enough.
            if (playerHand)
                return ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount() > 1;

            return ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount() > 0;
        }

        public override void ActionSelected(int amount)
        {
            base.ActionSelected(amount);

            copycatDiceInstance = actionInstanceReference.Value as DiceInstance;
        }

        public override void Cast(GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.RerollingDiceState, false, false);

            // The state change is applied at once, while the copy and the roll wait one frame.
            GalreNia.InvokeAlternatives.InvokeAfterFrame(GalreNia.CoroutineHandler.Instance, () =>
            {
                CopyDice();
                RollDice();
            });
        }

        private void CopyDice()
        {
            var originalDiceInstance = diceList.First();
            originalDiceInstance.GoBackToOriginalPositionAnimation(false, null);

            var newDice = originalDiceInstance.Dice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();

            ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition(null);

            // The loop runs over the chosen die's face count, so the copycat die must have at
            // least that many faces. Each new DiceFace is placed in both newDice and the copycat
            // die, so the two share the same face objects. The modifier is refreshed on each
            // copied face.
            for (int i = 0; i < originalDiceInstance.Dice.GetDiceFaces(false).Length; i++)
            {
                newDice.GetDiceFaces(false)[i] = new DiceFace(originalDiceInstance.Dice.GetDiceFaces(false)[i]);
                copycatDiceInstance.Dice.GetDiceFaces(false)[i] = newDice.GetDiceFaces(false)[i];
                copycatDiceInstance.Dice.GetDiceFaces(false)[i].UpdateActionValueModifier();
            }
        }

        private void RollDice()
        {
            copycatDiceInstance.KillTrail();

            copycatDiceInstance.UpdateDiceFace(true);

            Action action = () =>
            {
                RollCopycatDiceEnd();
            };
            // The end callback is registered before the roll starts, so it fires when this roll
            // finishes.
            copycatDiceInstance.SetupDiceToRoll(action);
            copycatDiceInstance.DiceRolling.RollDice();

            OnRollDices.Raise();
        }

        private void RollCopycatDiceEnd()
        {
            Action action = () =>
            {
                ReferenceSingleton<GameStateManager>.Instance.SetChooseActionState();
            };

            // Only player and companion dice get the callback that restores the choose-action
            // state. For any other owner, SetChooseActionState is not called here.
            if (copycatDiceInstance.DiceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition(action);
            }
            else if (copycatDiceInstance.DiceOwnerEnum == DiceOwnerEnum.COMPANION)
            {
                copycatDiceInstance.PlayAnimationAfterDiceDrawCompanionsAndEnemies(action);
            }
        }
    }
}
