/*
 * Adds a corruption bonus for enemies on top of the enemy purify bonus of its base class.
 * Initialize puts a modifier into MiscOmensHandler's single enemy-corruption slot before it
 * registers the base purify modifier. OmenRemoved clears the slot before the base removal. The
 * description puts the purify line above a Smart-formatted corruption line.
 */
namespace Astrea
{
    using UnityEngine.Localization.SmartFormat;
    using System;
    using UnityEngine;

    [CreateAssetMenu(fileName = "DecimatorSkullOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/DecimatorSkull Omen Data")]
    public class DecimatorSkullOmenData : IncreasePurifyReceivedByEnemiesOmenData
    {
        private const string increaseCorruptionReceivedByEnemiesID = "IncreaseCorruptionReceivedByEnemies";

        [Header("Decimator Skull")]
        [SerializeField]
        private int additionalCorruptionAmount;

        [SerializeField]
        private MiscOmensHandler miscOmensHandler;

        private Func<int, int> purifyOmenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            // Adds the flat bonus and queues feedback on every call: 3 corruption with
            // additionalCorruptionAmount 2 returns 5.
            Func<int, int> omenAction = (corruptAmount) =>
            {
                corruptAmount += this.additionalCorruptionAmount;
                omenInstance.EnqueueOmenFeedbackAndPlay();
                return corruptAmount;
            };
            // The handler holds a single delegate here, so this assignment replaces any earlier
            // modifier in that slot.
            this.miscOmensHandler.OnEnemyCorruptedDecimatorSkullModifierOmenAction = omenAction;

            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            this.miscOmensHandler.OnEnemyCorruptedDecimatorSkullModifierOmenAction = null;

            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            var convertedDescription = this.GetIncreasePurifyReceivedByEnemiesLocalizedString() + "\n"
                                     + Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(increaseCorruptionReceivedByEnemiesID), additionalCorruptionAmount);

            return convertedDescription;
        }
    }
}
