/*
 * Rewrites the action face of every chosen die in the inherited diceList to a configured action
 * and the cast amount. It also clears any second action and resets or locks the value modifiers.
 * Casting is allowed only while the active corrupted animals have at least one die to roll. An
 * optional extra action is fired through an omen before any die is changed. Only the last die's
 * return animation carries the callback that asks the game state manager to enter the
 * choose-action state.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ChangeDiceActionForOneTurnAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/ChangeDiceActionForOneTurn Action")]
    public class ChangeDiceActionForOneTurnAction : ChooseDiceAction
    {
        public BattleAction ActionToChange => actionToChange;
        public bool EnableExtraBattleAction => enableExtraBattleAction;
        public BattleAction ExtraBattleAction => extraBattleAction;
        public int ExtraActionValue => extraActionValue;
        
        [Header("Action Specifics")]
        [SerializeField] private BattleAction actionToChange;
        [SerializeField] private bool notAffectedByDoom = false;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private bool enableExtraBattleAction;
        [SerializeField, ShowIf("enableExtraBattleAction")] private BattleAction extraBattleAction;
        [SerializeField, ShowIf("enableExtraBattleAction")] private int extraActionValue;
        [SerializeField, ShowIf("enableExtraBattleAction")] private OmenLogic extraBattleActionOmenLogic;
        [SerializeField] private bool selenicDomination;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            //Skipping if there is no enemy on the battle
            int corruptedAnimalActivationDiceCount = 0;
            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
            {
                // Each animal adds the count from GetDiceInstancesToRoll(true), so an animal with
                // no dice adds nothing. For example, animals holding 0 and 2 dice give 2 and the
                // cast is allowed. With no active animals the sum stays 0 and it is refused.
                corruptedAnimalActivationDiceCount += currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<UnitsDiceActivation>().GetDiceInstancesToRoll(true).Count;
            }

            if (corruptedAnimalActivationDiceCount == 0)
            {
                return false;
            }
            
            return true;
        }

        public override void CastAmount(int amount, GameObject source)
        {
            // The extra action runs before any die is rewritten. With selenicDomination, it is
            // gated on its own condition check made as the player. If that check fails,
            // no-interaction is set instead.
            if (enableExtraBattleAction)
            {
                if (selenicDomination)
                {
                    if (extraBattleAction.CheckConditionToBeCasted(false, DiceOwnerEnum.PLAYER))
                    {
                        extraBattleActionOmenLogic.ActivateOmen(extraBattleAction, extraActionValue, null, null);
                    }
                    else
                    {
                        // The last-die step below sets no-interaction only when the extra action
                        // is disabled. With the extra action enabled, this failed-condition branch
                        // is the one place that sets it.
                        ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();
                    }
                }
                else
                {
                    extraBattleActionOmenLogic.ActivateOmen(extraBattleAction, extraActionValue, null, null);
                }
            }
            
            // Read once, so every die's effect and the final sound follow the same setting.
            var VFXEnabled = IsVFXEnabled();
            for (int i = 0; i < diceList.Count; i++)
            {
                DiceInstance diceInstance = diceList[i];
                diceInstance.ActionFace.BattleAction = actionToChange;
                diceInstance.ActionFace.NewBattleAction = actionToChange; //This is to not break on anim event when not calling the UpdateBattleActionPaper
                // Every chosen die gets the same cast amount, whatever value its face held before.
                diceInstance.ActionFace.ActionValue = amount;
                diceInstance.ActionFace.NewActionValue = amount; //This is to not break on anim event when not calling the UpdateBattleActionPaper
                
                // Clearing the second action leaves actionToChange as the only action the die
                // performs.
                diceInstance.ActionFace.EnableSecondAction = false;
                diceInstance.ActionFace.SecondBattleAction = null;
                diceInstance.ActionFace.SecondActionValue = 0;

                // With notAffectedByDoom, the CORRUPT value modifier is removed and then the
                // modifier lock is set. Otherwise the owner's UnitEffects recompute the modifier
                // against the new value.
                if (notAffectedByDoom)
                {
                    diceInstance.ActionFace.RemoveActionValueModifier(BattleActionInteractionEnum.CORRUPT);
                    diceInstance.ActionFace.SetActionModifierLock(true);
                }
                else
                {
                    diceInstance.ActionOwner.GetComponent<UnitEffects>().UpdateActionValueModifier();
                }
                // Refreshes the visible face after its data has been changed.
                diceInstance.UpdateDiceFace();

                // Only the last die gets a completion callback, so TryEnterChooseActionState is
                // requested once, after that die returns. With a single die, that die is both
                // first and last.
                if (i == diceList.Count - 1)
                {
                    if (!enableExtraBattleAction)
                    {
                        ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();
                    }
                    diceInstance.GoBackToOriginalPositionAnimation(false, () =>
                    {
                        ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.NoFrame);
                    });
                }
                else
                {
                    diceInstance.GoBackToOriginalPositionAnimation();
                }

                if (VFXEnabled)
                {
                    // Each die gets its own four-second effect that follows it.
                    GetVFX(4.0f).GetComponent<ParticleFollower>().Initialize(diceInstance);
                }
            }

            if (VFXEnabled)
            {
                PlaySFX();
            }
            
            // The hand layout is refreshed once, after every die has been changed.
            ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition();
        }
    }
}
