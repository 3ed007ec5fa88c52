/*
 * Turns purify that goes past its limit on the player and sentinels into counter progress. The
 * excess is added to counter, and the battle action fires once for each full TriggerAmount
 * reached. The remainder stays in counter. The description joins the exceed text to a
 * when-this-counter-reaches line, which may get a kept-between-battles note.
 */
using GalreNia;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AstriumVesselOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/AstriumVesselOmenData")]
    public class AstriumVesselOmenData : PlayerAndSentinelsExceededPurifyOmenData
    {
        protected override void ExceededPurifyAction(int exceededPurifyAmount, OmenInstance omenInstance)
        {
            int counterWithKept = counter + exceededPurifyAmount;
            // Take counter 2, TriggerAmount 5 and an excess of 9: 11 / 5 floors to 2 activations,
            // and counter then becomes 11 - 10 = 1.
            int amountTrigger = Mathf.FloorToInt((float) counterWithKept / TriggerAmount);

            for (int i = 0; i < amountTrigger; i++)
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
                ActivateOmenWithoutCounter();
            }

            counter = counterWithKept - (amountTrigger * TriggerAmount);

            omenInstance.UpdateOmenCounter();
        }

        public override string OmenConvertedDescription()
        {
            string omenDescription = Smart.Format(GetPurifyReceiveThatExceedDescription(), GetOmenRawLocalizedDescription()) + "\n" +
                                     Smart.Format(localizationManager.GetLocalizedWhenThisCounterReaches(),
                                         TriggerAmount,
                                         GetOmenConvertedDescriptionBattleAction().LowercaseFirst());

            return CheckAppendCounterKeptBetweenBattlesDescription(omenDescription);
        }
    }
}
