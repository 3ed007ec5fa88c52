/*
 * Base class for battle actions where the player picks dice from the hand before casting.
 * ActionSelected enters the choose-dice state held by a DiceActionLogic_ChooseDice and clears
 * diceList. DiceSelected and DiceDeselected then keep diceList in step with the player's picks.
 * Subclasses read diceList when they cast, send dice back with
 * SetDiceInstanceGoBackToOriginalPositionAnimation, and hand control back to the GameStateManager
 * through EndAction or CastWithPossibleRandomPurifyAsSecondAction. An optional inspector override
 * sets how many dice may be selected.
 */
namespace Astrea.BattleActions
{
    using Astrea.GameElements;
    using System.Collections.Generic;
    using UnityEngine;
    using GalreNia;
    using NaughtyAttributes;
    using Astrea.BattleActions;

    public class ChooseDiceAction : BattleAction
    {
        [Header("Dice To Select")]
        [SerializeField] private bool overrideDiceToSelectAmount;
        public bool OverrideDiceToSelectAmount => this.overrideDiceToSelectAmount;
        /// <summary>
        /// The inspector shows this field only while the override flag is on.
        /// </summary>
        [SerializeField, ShowIf("overrideDiceToSelectAmount")] private int diceToSelectAmount;
        public int DiceToSelectAmount => this.diceToSelectAmount;
        /// <summary>
        /// Not serialized, so picks made during play are not saved into the asset. Every user of
        /// this asset instance shares the same list.
        /// </summary>
        [System.NonSerialized] protected List<DiceInstance> diceList = new List<DiceInstance>();

        /// <summary>
        /// By default every die may be picked, and subclasses narrow this.
        /// </summary>
        public virtual bool CheckCondition(DiceInstance diceInstance)
        {
            return true;
        }

        public virtual void ActionSelected(int amount)
        {
            // The 'as' cast gives null for any other logic type, so this needs DiceActionLogic to
            // be a DiceActionLogic_ChooseDice.
            DiceActionLogic_ChooseDice chooseDiceActionLogic = DiceActionLogic as DiceActionLogic_ChooseDice;
            ReferenceSingleton<GameStateManager>.Instance.SetState(chooseDiceActionLogic.ChooseDicesState);

            // Clearing after the state change starts each selection with an empty diceList.
            ResetVariables();
        }

        public virtual void ActionCanceled()
        {
        }

        public virtual void ResetVariables()
        {
            this.diceList.Clear();
        }

        public virtual void DiceSelected(DiceInstance diceInstance)
        {
            // There is no duplicate check. List.Remove drops only the first match, so an instance
            // added twice needs two deselects.
            this.diceList.Add(diceInstance);
        }

        public virtual void DiceDeselected(DiceInstance diceInstance)
        {
            this.diceList.Remove(diceInstance);
        }

        public virtual bool DiceDeselectedTurnOffCastButton()
        {
            // True once the last picked die is deselected, which is when the cast button goes off.
            return this.diceList.Count == 0;
        }

        // This function is used as a fix to RandomPurifyCorruptedAnimalsAction.
        // AfterCast() is called before AfterBattle() when when No dices are corrupted, and after AfterBattle() otherwise,
        // so the actions to be executed are put in queue here if there are any actions to be executed.
        protected void CastWithPossibleRandomPurifyAsSecondAction()
        {
            ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();

            // The queue lock is released before the one-frame wait so that actions queued by the
            // cast can start. The callback then enters the queue state if anything is queued or
            // running, and otherwise the choose-action state.
            ReferenceSingleton<GameStateManager>.Instance.SetActionQueueLock(false);

            GalreNia.InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
                if (ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.IsAnyActionOnQueuesOrAnyActionsExecuting())
                {
                    ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                }
                else
                {
                    ReferenceSingleton<GameStateManager>.Instance.SetChooseActionState();
                }
            });
        }

        protected void SetDiceInstanceGoBackToOriginalPositionAnimation(bool goBackToDiceTray, int i, DiceInstance diceInstance, System.Action afterGoingBackToOriginalPositionAction = null,  bool dontTryToGoToChooseActionState = false)
        {
            if (goBackToDiceTray)
            {
                // Only the die at index 0 gets the callback that tries to enter the choose-action
                // state, so that attempt happens once per cast, not once per die. The other dice
                // run only the optional callback.
                if (i == 0)
                {
                    diceInstance.GoBackToOriginalPositionAnimation(false, () =>
                    {
                        afterGoingBackToOriginalPositionAction?.Invoke();

                        if (!dontTryToGoToChooseActionState)
                        {
                            ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.NoFrame);
                        }
                    });
                }
                else
                {
                    diceInstance.GoBackToOriginalPositionAnimation(false, afterGoingBackToOriginalPositionAction);
                }
            }
        }

        protected void EndAction(bool goBackToDiceTray)
        {
            // Interaction is blocked first. Dice returning to the tray trigger a hand layout
            // update; otherwise the choose-action state is tried after the corruption-update frame
            // wait.
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.NoInteractionState);

            if (goBackToDiceTray)
            {
                ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition();
            }
            else
            {                
                ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.WaitToUpdateCorruptionFrames);
            }
        }
    }
}
