/*
 * Copies a link effect onto the player's second companion while this omen is held. Initialize
 * builds a callback and puts it in the Hevelius handler's single LinkDuplicateAction slot,
 * replacing whatever was there before. OmenRemoved empties that slot, so the callback can only run
 * between those two calls. The description is the omen's own localized line, placed above the base
 * description.
 */
namespace Astrea
{
    using Astrea.Data.Entity;
    using GalreNia;
    using System;
    using UnityEngine;

    [CreateAssetMenu(fileName = "BondDuplicatorOmenData", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/BondDuplicator Omen Data")]
    public class BondDuplicatorOmenData : OnStartOfBattleOmenData
    {
        [Header("Link Duplicate Omen")]
        [SerializeField]
        private CurrentCompanions currentCompanions;

        [SerializeField]
        private HeveliusOmensHandler heveliusOmensHandler;

        [NonSerialized]
        private Action<HeveliusLinkEffect, int, GameObject, GameObject> linkDuplicateOmenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            base.Initialize(omenInstance);

            this.linkDuplicateOmenAction = (linkEffect, effectAmount, effectOwner, source) =>
            {
                // Only effects from a player source are copied, and only with exactly two active
                // companions, so there is exactly one other companion to receive the copy. With
                // one or three companions nothing happens.
                if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) && this.currentCompanions.ActiveCompanions.Count == 2)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    // The copy uses the same effect and amount as the original: a link of 3 on one
                    // companion adds a link of 3 on the other.
                    this.currentCompanions.GetOtherCompanion(effectOwner)
                                          .GetComponent<UnitEffects>()
                                          .AddEffect(linkEffect, effectAmount);
                }
            };

            this.heveliusOmensHandler.LinkDuplicateAction = this.linkDuplicateOmenAction;
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            this.heveliusOmensHandler.LinkDuplicateAction = null;
        }

        public override string OmenConvertedDescription()
        {
            var specificText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(this.omenIDDescription);
            var rawConvertedDescription = base.OmenConvertedDescription();
            var convertedDescription = specificText + "\n" + rawConvertedDescription;
            return convertedDescription;
        }
    }
}
