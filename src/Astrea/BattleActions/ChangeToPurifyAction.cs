/*
 * Turns target dice into purify dice by setting the action face's first action, and its second
 * when enabled, to the assigned PurifyAction with value 1. Cast picks the targets: the dice
 * already chosen in the inherited diceList or, when that list is empty, every die in the player's
 * hand. DefaultCast then rewrites, refreshes and animates each die, and finally ends the action
 * and resets shared state.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ChangeToPurifyAction", menuName = "Data/Battle/Battle Actions/Moonie/ChangeToPurify Action")]
    public class ChangeToPurifyAction : ChooseDiceAction
    {
        #region Editorials
        [Header("Action Specifics")]
        [SerializeField]
        private PurifyAction purifyAction;
        #endregion

        /// <summary>
        /// Cast from outside the hand, one die in hand is enough. Cast from the hand, the casting
        /// die counts itself, so a hand of 1 (the caster alone) fails and a hand of 2 passes.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            if(!playerHand)
            {
                return PlayerDiceManager.Instance.GetDiceInHandAmount() >= 1;
            } else
            {
                return PlayerDiceManager.Instance.GetDiceInHandAmount() > 1; // We need at least another dice so the dice that is casting the other one won't become purify
            }
        }

        public override void Cast(GameObject source)
        {
            // An empty list means no die was chosen, so the whole hand is used and the dice are
            // not sent back to the tray; chosen dice are sent back.
            if(diceList.Count == 0)
            {
                // Setting list to be all dices in hand
                for (int i = 0; i < PlayerDiceManager.Instance.GetDiceInHandAmount(); i++)
                {
                    diceList.Add(PlayerDiceManager.Instance.GetDiceInstanceFromHand(i));
                }

                DefaultCast(false);
            }
            else
            {
                DefaultCast(true);
            }
        }

        private void DefaultCast(bool goBackToDiceTray)
        {
            bool isVFXEnabled = IsVFXEnabled();

            for (int i = 0; i < diceList.Count; i++)
            {
                DiceInstance diceInstance = diceList[i];

                diceInstance.ActionFace.ActionValue = 1;
                diceInstance.ActionFace.BattleAction = purifyAction;

                if(diceInstance.ActionFace.EnableSecondAction)
                {
                    diceInstance.ActionFace.SecondActionValue = 1;
                    diceInstance.ActionFace.SecondBattleAction = purifyAction;
                }

                // Modifiers are unlocked and recomputed after the swap, so the shown value
                // reflects the new base of 1 before the face is redrawn.
                diceInstance.ActionFace.UnlockActionModifiers();
                diceInstance.ActionFace.UpdateActionValueModifier();
                diceInstance.UpdateActionValueModifier();
                diceInstance.UpdateDiceFace(true);

                if (isVFXEnabled)
                {
                    GetVFX(4f).GetComponent<ParticleFollower>().Initialize(diceInstance);
                }

                SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance);
            }

            if (isVFXEnabled)
            {
                PlaySFX();
            }
            EndAction(goBackToDiceTray);
            // ResetVariables runs after EndAction, so EndAction still sees this cast's state.
            ResetVariables();
        }
    }
}
