/*
 * Adds a flat amount to the purification any target receives. Initialize appends a modifier to
 * PurifyOmensHandler's any-target list and keeps the delegate, which OmenRemoved later removes
 * from that list. The description formats the localized increase text with the configured amount.
 * Subclasses reuse that text through the protected overload.
 */
namespace Astrea
{
    using System;
    using UnityEngine;

    [CreateAssetMenu(fileName = "IncreasePurifyReceivedByAllTargetsOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/IncreasePurifyReceivedByAllTargetsOmenData")]
    public class IncreasePurifyReceivedByAllTargetsOmenData : OmenData
    {
        private const string IncreasePurifyReceivedID = "IncreasePurifyReceived";

        [Header("Increase Purify Received By All Targets")]
        [SerializeField]
        private int additionalPurifyAmount;

        [SerializeField]
        private PurifyOmensHandler purifyOmensHandler;

        private Func<int, int> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            // For example, purifyAmount 4 with additionalPurifyAmount 2 returns 6. A negative
            // setting lowers the amount.
            this.omenAction = (purifyAmount) =>
            {
                return purifyAmount + this.additionalPurifyAmount;
            };

            this.purifyOmensHandler.OnAnyTargetReceivePurifyModifierOmenActions.Add(this.omenAction);
        }

        public override void OmenRemoved()
        {
            this.purifyOmensHandler.OnAnyTargetReceivePurifyModifierOmenActions.Remove(this.omenAction);
        }

        protected string GetIncreasePurifyReceivedByAllTargetsLocalizedString()
        {
            return this.GetIncreasePurifyReceivedByAllTargetsLocalizedString(this.additionalPurifyAmount);
        }

        /// <summary>
        /// Public so other code can produce the same localized sentence with its own amount instead
        /// of this asset's.
        /// </summary>
        public string GetIncreasePurifyReceivedByAllTargetsLocalizedString(int externalAdditionalPurifyAmount)
        {
            return UnityEngine.Localization.SmartFormat.Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(IncreasePurifyReceivedID), externalAdditionalPurifyAmount);
        }

        public override string OmenConvertedDescription()
        {
            return this.GetIncreasePurifyReceivedByAllTargetsLocalizedString();
        }
    }
}
