/*
 * Adds ActionValue to the purification the player deals, through the start-stage modifier list of
 * PurifyOmensHandler, from Initialize until OmenRemoved.
 */
namespace Astrea
{
    using System;
    using UnityEngine;

    [CreateAssetMenu(fileName = "RisingStarOmenData", menuName = "Data/Battle/Omens System/Omen Data/Event/RisingStar Omen Data")]
    public class RisingStarOmenData : OmenData
    {
        [Header("Zenith Ring")]
        [SerializeField]
        private PurifyOmensHandler purifyOmensHandler;

        [SerializeField]
        private ZenithRingOmenData zenithRingOmenData;

        private Func<int, int> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenAction = (purifyAmount) =>
            {
                // For example, 4 purification with ActionValue 2 becomes 6 at this stage.
                return purifyAmount + this.ActionValue;
            };

            this.purifyOmensHandler.OnPlayerDealPurifyStartModifierOmenActions.Add(this.omenAction);
        }

        public override void OmenRemoved()
        {
            this.purifyOmensHandler.OnPlayerDealPurifyStartModifierOmenActions.Remove(this.omenAction);
        }

        public override string OmenConvertedDescription()
        {
            // The text comes from the zenith ring asset's helper, given this omen's ActionValue,
            // with the first letter uppercased.
            return this.zenithRingOmenData.GetDealAdditionalPurifyLocalizedDescription(this.ActionValue).UppercaseFirst();
        }
    }
}
