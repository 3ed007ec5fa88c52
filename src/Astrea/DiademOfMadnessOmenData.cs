/*
 * Raises the corruption the player receives, alongside the all-targets purify bonus of its base
 * class. The corruption modifier fills MiscOmensHandler's single player-corruption slot from
 * Initialize until OmenRemoved. The base purify modifier is registered after it and removed after
 * it. The description puts the purify line above the corruption line.
 */
namespace Astrea
{
    using UnityEngine.Localization.SmartFormat;
    using System;
    using UnityEngine;

    [CreateAssetMenu(fileName = "DiademOfMadnessOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/DiademOfMadness Omen Data")]
    public class DiademOfMadnessOmenData : IncreasePurifyReceivedByAllTargetsOmenData
    {
        private const string increaseCorruptionReceivedByPlayerID = "IncreaseCorruptionReceivedByPlayer";

        [Header("Diadem of Madness")]
        [SerializeField]
        private int additionalCorruptionAmount;

        [SerializeField]
        private MiscOmensHandler miscOmensHandler;

        public override void Initialize(OmenInstance omenInstance)
        {
            // Each call adds additionalCorruptionAmount and queues feedback: 4 corruption with a
            // bonus of 1 returns 5. A negative setting lowers the amount instead.
            Func<int, int> omenAction = (corruptAmount) =>
            {
                corruptAmount += this.additionalCorruptionAmount;
                omenInstance.EnqueueOmenFeedbackAndPlay();
                return corruptAmount;
            };
            this.miscOmensHandler.OnPlayerCorruptedDiademOfMadnessAction = omenAction;

            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            this.miscOmensHandler.OnPlayerCorruptedDiademOfMadnessAction = null;

            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            var convertedDescription = this.GetIncreasePurifyReceivedByAllTargetsLocalizedString() + "\n" + Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(increaseCorruptionReceivedByPlayerID), this.additionalCorruptionAmount);
            return convertedDescription;
        }
    }
}
