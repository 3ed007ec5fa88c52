/*
 * Combines the all-targets purify bonus of its base class with a change to how many dice are
 * drawn. The dice part is handed to drawAdditionalDieOmenData, which gets the action field by ref.
 * That lets the helper fill the field on Initialize and clear it on OmenRemoved. The base purify
 * modifier is registered and removed after the helper call each time.
 */
using System;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DarknessShardOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/DarknessShardOmenData")]
    public class DarknessShardOmenData : IncreasePurifyReceivedByAllTargetsOmenData
    {
        [SerializeField]
        private DrawAdditionalDieOmenData drawAdditionalDieOmenData;

        [NonSerialized]
        private Func<int> drawAdditionalDieOmenAction;

        [Header("DarknessShard Omen")]
        [SerializeField]
        private int additionalDieAmount = -1;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.drawAdditionalDieOmenData.InitializeNoStartOfBattle(omenInstance, this.additionalDieAmount, ref this.drawAdditionalDieOmenAction);

            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            this.drawAdditionalDieOmenData.OmenRemovedNoStartOfBattle(ref this.drawAdditionalDieOmenAction);

            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            // Two lines: the purify bonus text, then the helper's dice text for the same
            // additionalDieAmount.
            var convertedDescription = this.GetIncreasePurifyReceivedByAllTargetsLocalizedString() + "\n"
                                     + this.drawAdditionalDieOmenData.GetDrawAdditionalDieDescription(this.additionalDieAmount);

            return convertedDescription;
        }
    }
}
