/*
 * Supplies the convert reaction for ConvertOmenData. When the player converts dice, it activates
 * the configured battle action through OmenLogic and then plays the omen feedback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    
    [CreateAssetMenu(fileName = "ConvertGainSomethingOmenData", menuName = "Data/Battle/Omens System/Omen Data/Moonie/ConvertGainSomethingOmenData")]
    public class ConvertGainSomethingOmenData : ConvertOmenData
    {
        #region Variables
        [Header("Convert Gain Something")]
        [SerializeField] private bool useDiceConvertedAmount;
        #endregion Variables
        

        
        protected override Action<List<DiceInstance>> InitializeOmenAction(OmenInstance omenInstance)
        {
            return diceInstances =>
            {
                int diceInstancesCount = diceInstances.Count;

                // When useDiceConvertedAmount is set, the value scales with the number of dice
                // converted: ActionValue 2 with 3 dice gives 6, and an empty list gives 0. When it
                // is not set, the value stays 2 for any count.
                int actionValueWithDiceInstancesCount = useDiceConvertedAmount ? (ActionValue * diceInstancesCount) : ActionValue;
                OmenLogic.ActivateOmen(BattleAction, actionValueWithDiceInstancesCount, null, null, CorruptionPurifyModifierEnum.NONE, false);
                
                omenInstance.EnqueueOmenFeedbackAndPlay();
            };
        }
    }
}
