/*
 * Makes the corrupt-enemy counter advance by the amount corrupted instead of by one. The amount is
 * added to counter, the battle action fires through OmenLogic once per full TriggerAmount, and the
 * remainder is kept. The base class still handles subscription, blinking and the counter display
 * after each report.
 */
using System;
using GalreNia;
using GalreNia.LocalizationCore;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SpectralHarvesterOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/SpectralHarvesterOmenData")]
    public class SpectralHarvesterOmenData : OnPlayerCorruptUseBattleActionOmenData
    {
        #region Variables
        private const string increaseThisCounterForCorruptionReceivedID = "IncreaseThisCounterForCorruptionReceived";

        [NonSerialized] private OmenInstance omenInstance;
        #endregion Variables
        
        
        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;
            base.Initialize(omenInstance);
        }

        protected override void ActivateOmenWithCorruptAmount(int corruptAmount)
        {
            // With counter 1, TriggerAmount 4 and 10 corruption: 11 / 4 floors to 2 activations,
            // and counter becomes 11 - 8 = 3.
            int counterWithKept = counter + corruptAmount;
            int amountTrigger = Mathf.FloorToInt((float) counterWithKept / TriggerAmount);

            for (int i = 0; i < amountTrigger; i++)
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
                OmenLogic.ActivateOmen(BattleAction, ActionValue, null, null, CorruptionPurifyModifierEnum.NONE, false);
            }

            counter = counterWithKept - (amountTrigger * TriggerAmount);
        }

        public override string OmenConvertedDescription()
        {
            // Builds two lines. The first is the chant followed by the counter-increase text. The
            // second is the counter-reaches text formatted with TriggerAmount and the lowercased
            // action.
            return GetWheneverCorruptEnemyChantLocalized() + localizationManager.GetLocalizedString(increaseThisCounterForCorruptionReceivedID) + 
                
                "\n" + 
                
                Smart.Format(GetCorruptEnemyChantWithCounterTextWithCheckCounterKept(),
                    TriggerAmount, GetOmenConvertedDescriptionBattleAction().LowercaseFirst());
        }
    }
}
