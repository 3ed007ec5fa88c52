/*
 * Adds a fixed bonus to purify amounts for as long as the omen is held, and also keeps the
 * inherited start-of-battle activation. One flag decides where the bonus applies: to purify
 * received by any target, or to purify the player deals. Initialize, OmenRemoved and the
 * description all follow that flag. The flag must therefore keep the same value between Initialize
 * and OmenRemoved.
 */
using System;
using System.Collections.Generic;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "AdditionalPurifyWithDrawbackOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/AdditionalPurifyWithDrawback Omen Data")]
    public class AdditionalPurifyWithDrawbackOmenData : OnStartOfBattleOmenData
    {
        [Header("Additional Purify With Drawback Omen Data")]
        [SerializeField]
        private PurifyOmensHandler purifyOmensHandler;
        [SerializeField]
        private int additionalPurifyAmount;
        [SerializeField, HideIf("increasePurifyReceived")]
        private ZenithRingOmenData zenithRingOmenData;
        [SerializeField, HideIf("increasePurifyReceived")]
        private OmenDescriptionIDReferences omenDescriptionIDReferences;
        [SerializeField]
        private bool increasePurifyReceived;
        [SerializeField, ShowIf("increasePurifyReceived")]
        private IncreasePurifyReceivedByAllTargetsOmenData increasePurifyReceivedByAllTargetsOmenData;

        /// <summary>
        /// Kept in a field so OmenRemoved can take out exactly the delegate that Initialize added.
        /// </summary>
        private Func<int, int> omenAdditionalPurifyAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            // Adds the configured bonus to whatever amount the handler passes in. For example, a
            // purify of 5 with additionalPurifyAmount 2 becomes 7.
            omenAdditionalPurifyAction = purifyAmount => purifyAmount + additionalPurifyAmount;
            
            // The flag chooses the handler list. OmenRemoved reads the same flag to choose the
            // list to remove from.
            if (increasePurifyReceived)
            {
                purifyOmensHandler.OnAnyTargetReceivePurifyModifierOmenActions.Add(omenAdditionalPurifyAction);
            }
            else
            {
                purifyOmensHandler.OnPlayerDealPurifyStartModifierOmenActions.Add(omenAdditionalPurifyAction);
            }
            
            // base.Initialize also registers the standard start-of-battle activation.
            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            if (increasePurifyReceived)
            {
                purifyOmensHandler.OnAnyTargetReceivePurifyModifierOmenActions.Remove(omenAdditionalPurifyAction);
            }
            else
            {
                purifyOmensHandler.OnPlayerDealPurifyStartModifierOmenActions.Remove(omenAdditionalPurifyAction);
            }
            
            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            // Each branch puts its own bonus text first and the start-of-battle description after
            // it on a new line. The ring text gets its first letter uppercased.
            if (increasePurifyReceived)
                return increasePurifyReceivedByAllTargetsOmenData.GetIncreasePurifyReceivedByAllTargetsLocalizedString(additionalPurifyAmount) + "\n" + base.OmenConvertedDescription();

            return zenithRingOmenData.GetDealAdditionalPurifyLocalizedDescription(additionalPurifyAmount).UppercaseFirst() + "\n" + base.OmenConvertedDescription();
        }
    }
}
