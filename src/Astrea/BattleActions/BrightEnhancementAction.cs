/*
 * Enhances a rolled die so that the change lasts beyond the current roll. Like the base
 * EnhanceAction, each enhance step rewrites the live face of the DiceInstance. It also builds a
 * modded copy of the die's OriginalDice and writes the same values into the copy's face at
 * RolledDiceFaceIndex. KeepChangedAndUpdateActionValueModifier then flags both faces with
 * KeepChanges and hands the copy to allDicePool.DiceForged, so it must run after the faces are
 * written. The second sound is delayed and plays only if some chosen die is still in play.
 */
using GalreNia;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "BrightEnhancementAction", menuName = "Data/Battle/Battle Actions/Moonie/BrightEnhancement Action")]
    public class BrightEnhancementAction : EnhanceAction
    {
        /// <summary>
        /// Receives each forged copy through DiceForged at the end of every enhance step.
        /// </summary>
        [SerializeField] private PlayerDiceInventoryData allDicePool;

        /// <summary>
        /// Seconds to wait before deciding whether to play the second sound.
        /// </summary>
        [SerializeField] private float secondSFXDelay;
        protected override void EnhanceFirstAction(DiceInstance diceInstance)
        {
            // Copies the current second action into its New fields, so the untouched second action
            // stays in step with the rewritten first one.
            void ChangeDieFace(ActionFace actionFace)
            {
                actionFace.NewSecondBattleAction = actionFace.SecondBattleAction;
                actionFace.NewSecondActionValue = actionFace.SecondActionValue;
            }

            // The copy is taken before any face is rewritten, and the same rolled face index is
            // then written on both the live face and the copy.
            var newOriginalDice = diceInstance.OriginalDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();

            int finalValue = FinalValue(diceInstance);

            ModifyFirstAction(diceInstance, finalValue, newOriginalDice);

            // Only a face with a second action needs its second-action New fields aligned.
            if (diceInstance.ActionFace.EnableSecondAction)
            {
                ChangeDieFace(diceInstance.ActionFace);
                ChangeDieFace(newOriginalDice.GetDiceFaces(false)[diceInstance.RolledDiceFaceIndex]);
            }

            KeepChangedAndUpdateActionValueModifier(diceInstance, newOriginalDice);
        }

        protected override void EnhanceSecondAction(DiceInstance diceInstance)
        {
            // Mirror of the helper above: here the first action is left alone, so its New fields
            // are reset to its current values.
            void ChangeDieFace(ActionFace actionFace)
            {
                actionFace.NewBattleAction = actionFace.BattleAction;
                actionFace.NewActionValue = actionFace.ActionValue;
            }

            var newOriginalDice = diceInstance.OriginalDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();

            int finalValue = FinalValue(diceInstance);

            ModifySecondAction(diceInstance, finalValue, newOriginalDice);

            ChangeDieFace(diceInstance.ActionFace);
            ChangeDieFace(newOriginalDice.GetDiceFaces(false)[diceInstance.RolledDiceFaceIndex]);

            KeepChangedAndUpdateActionValueModifier(diceInstance, newOriginalDice);
        }

        protected override void EnhanceBothActions(DiceInstance diceInstance)
        {
            // Both actions receive one value, computed once. For example, a FinalValue of 4 sets
            // ActionValue and SecondActionValue to 4 on both the live face and the copy.
            var newOriginalDice = diceInstance.OriginalDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();

            int finalValue = FinalValue(diceInstance);

            ModifyFirstAction(diceInstance, finalValue, newOriginalDice);
            ModifySecondAction(diceInstance, finalValue, newOriginalDice);

            KeepChangedAndUpdateActionValueModifier(diceInstance, newOriginalDice);
        }

        private void ModifyFirstAction(DiceInstance diceInstance, int finalValue, Dice newOriginalDice)
        {
            // The battle action is taken from the live face, so on the copy it replaces whatever
            // the original die held. Both the current and New value fields become finalValue,
            // which overwrites the old value rather than adding to it.
            void ChangeDieFace(ActionFace actionFace)
            {
                actionFace.BattleAction = diceInstance.ActionFace.BattleAction;
                actionFace.NewBattleAction = actionFace.BattleAction;
                actionFace.ActionValue = finalValue;
                actionFace.NewActionValue = finalValue;
            }

            ChangeDieFace(diceInstance.ActionFace);
            ChangeDieFace(newOriginalDice.GetDiceFaces(false)[diceInstance.RolledDiceFaceIndex]);
        }

        private void ModifySecondAction(DiceInstance diceInstance, int finalValue, Dice newOriginalDice)
        {
            // Same as ModifyFirstAction but for the second action's fields. The SecondBattleAction
            // is read from the live face.
            void ChangeDieFace(ActionFace actionFace)
            {
                actionFace.SecondBattleAction = diceInstance.ActionFace.SecondBattleAction;
                actionFace.NewSecondBattleAction = actionFace.SecondBattleAction;
                actionFace.SecondActionValue = finalValue;
                actionFace.NewSecondActionValue = finalValue;
            }

            ChangeDieFace(diceInstance.ActionFace);
            ChangeDieFace(newOriginalDice.GetDiceFaces(false)[diceInstance.RolledDiceFaceIndex]);
        }

        private void KeepChangedAndUpdateActionValueModifier(DiceInstance diceInstance, Dice newOriginalDice)
        {
            // Both faces are flagged so the enhanced values are kept. The modifier is refreshed
            // only on the live face, before the copy is passed to the pool.
            diceInstance.ActionFace.KeepChanges = true;
            newOriginalDice.GetDiceFaces(false)[diceInstance.RolledDiceFaceIndex].KeepChanges = true;

            diceInstance.ActionFace.UpdateActionValueModifier();

            allDicePool.DiceForged(diceInstance, newOriginalDice);
        }

        protected override void PlaySecondSFXWithDelay(List<DiceInstance> diceList)
        {
            // Runs once after secondSFXDelay on the list given at call time. A die counts as still
            // in play when it is not discarding and its GameObject is active in the hierarchy. The
            // loop stops at the first such die.
            InvokeAlternatives.Invoke(CoroutineHandler.Instance, secondSFXDelay, () =>
            {
                bool hasAtLeastOneRerolling = false;
                for (int i = 0; i < diceList.Count; i++)
                {
                    if (diceList[i].Discarding == false &&
                        diceList[i].gameObject.activeInHierarchy)
                    {
                        hasAtLeastOneRerolling = true;
                        break;
                    }
                }

                if (hasAtLeastOneRerolling)
                    PlaySecondSFX();
            });
        }
    }
}
