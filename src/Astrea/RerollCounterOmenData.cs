/*
 * Counts rerolled dice toward the omen's battle action. The reroll reaction calls ActivateOmen
 * once per rerolled die and plays feedback whenever Counter reads 0 after an activation. It then
 * refreshes the displayed counter once. With orrery set, it first checks whether this reroll will
 * reach TriggerAmount and whether the DrawAction can be cast for the player. If both hold, it
 * flags the orrery blessing on the draw dice state.
 */
using System;
using System.Collections.Generic;
using Astrea.BattleActions;
using GalreNia;
using GalreNia.LocalizationCore;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    
    [CreateAssetMenu(fileName = "RerollCounterOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/RerollCounter Omen Data")]
    public class RerollCounterOmenData : OnRerollOmenData
    {
        #region Variables
        [Header("RerollCounterOmenData")]
        [SerializeField] private string everyXDiceRerolledTextID = "EveryXDiceRerolled";
        [SerializeField] private bool orrery;
        #endregion Variables
        
        protected override Action<List<DiceInstance>> InitializeOmenAction(OmenInstance omenInstance)
        {
            return diceInstances =>
            {
                // Checked before any activation. For example, Counter 3 with TriggerAmount 5 and
                // two rerolled dice gives 3 + 2, which reaches 5.
                if (orrery && Counter + diceInstances.Count >= TriggerAmount)
                {
                    if ((BattleAction as DrawAction).CheckConditionToBeCasted(false, DiceOwnerEnum.PLAYER))
                    {
                        ReferenceSingleton<GameStateManager>.Instance.DrawDiceState.SetOrreryBlessingTriggered(true);
                    }
                }
                
                for (int i = 0; i < diceInstances.Count; i++)
                {
                    ActivateOmen();

                    if (Counter == 0)
                        omenInstance.EnqueueOmenFeedbackAndPlay();
                }
                
                omenInstance.UpdateOmenCounter();
            };
        }

        public override string OmenConvertedDescription()
        {
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(everyXDiceRerolledTextID),
                           TriggerAmount)
                   + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + base.OmenConvertedDescription();
        }
    }
}
