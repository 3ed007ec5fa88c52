/*
 * Doubles the value of each Confuse face on the dice in hand, then purifies. The bonus purify is
 * the number of Confuse faces, main and second, times amount. secondPurifyAction is cast on target
 * with the plain amount, and the bonus goes through targetToPurifyLogic only when positive.
 * Changed dice get the second VFX, a face refresh and a return animation.
 */
using System;
using System.Collections.Generic;
using Astrea.BattleIcons;
using DG.Tweening;
using Febucci.UI;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "DazzlingLightAction", menuName = "Data/Battle/Battle Actions/Austra/DazzlingLight Action")]
    public class DazzlingLightAction : DiceOnHandBasedPurifyAction
    {
        [SerializeField] protected PurifyAction secondPurifyAction;
        [SerializeField] protected OmenLogic secondPurifyOmenLogic;

        public PurifyAction SecondPurifyAction => secondPurifyAction;

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            diceList.AddRange(playerDiceHand);

            DefaultCast(target, amount, source);
        }

        private void DefaultCast(GameObject target, int amount, GameObject source)
        {
            // This counts faces rather than values, so the doubling below does not change the
            // result.
            int purifyAmount = GetPurifyAmount(amount);

            //go thru all the dice in the hand
            //if a dice has a confuse action, double the ActionValue
            for (int i = 0; i < diceList.Count; i++)
            {
                bool somethingChanged = false;
                DiceInstance diceInstance = diceList[i];
                if (diceInstance.ActionFace.BattleAction is ConfuseAction)
                {
                    // Example: a Confuse face showing 3 becomes 6.
                    diceInstance.ActionFace.ActionValue *= 2;

                    somethingChanged = true;
                }
                // Main and second actions are doubled independently, so Confuse on both faces
                // doubles both values.
                if (diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction is ConfuseAction)
                {
                    diceInstance.ActionFace.SecondActionValue *= 2;
                    
                    somethingChanged = true;
                }

                if (somethingChanged)
                {
                    //initialize dice vfx on dice
                    if (IsSecondVFXEnabled())
                    {
                        GetSecondVFX(4).GetComponent<ParticleFollower>().Initialize(diceInstance);
                    }

                    //update dice face
                    diceInstance.UpdateDiceFace(true);

                    //move dice to original position
                    SetDiceInstanceGoBackToOriginalPositionAnimation(false, i, diceInstance, null, false);
                }
            }

            // The main VFX spawns regardless of IsVFXEnabled; only the sound depends on it.
            SpawnVFX(4);
            if (IsVFXEnabled())
            {
                //play sound
                PlaySFX();
            }
            // Base purify with the unmodified amount; the bonus below is added on top.
            secondPurifyAction.CastTargetAmount(target, amount, source);
            if (purifyAmount > 0)
            {
                targetToPurifyLogic.ActivateOmen(purifyAction, purifyAmount, null, source);
            }

            ResetVariables();
        }

        public override int GetPurifyAmount(int amount)
        {
            //check dice in hand and if any of them has the confuse action as battle action, add to confused amount
            int confusedAmount = 0;
            
            for (int i = 0; i < playerDiceHand.Count; i++)
            {
                DiceInstance diceInstance = playerDiceHand[i];
                if (diceInstance.ActionFace.BattleAction is ConfuseAction)
                {
                    confusedAmount++;
                }
                if (diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction is ConfuseAction)
                {
                    confusedAmount++;
                }
            }

            // Example: three Confuse faces with amount 2 give 6; none give 0 and no bonus omen.
            return confusedAmount * amount;
        }
    }
}
