/*
 * Sets the Austra handler's ApianLampOmenDataActive flag while the omen is held and clears it when
 * the omen is removed. Activation is otherwise inherited. The description is the inherited one,
 * then a line on the minimum dodge amount, then the raw localized text.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ApianLampOmenData", menuName = "Data/Battle/Omens System/Omen Data/Austra/ApianLampOmenData")]
    public class ApianLampOmenData : GainSomethingWithDrawBackOmenData
    {
        [SerializeField]
        private EffectsList effectsList;
        [SerializeField]
        private AustraOmensHandler austraOmensHandler;

        public override void Initialize(OmenInstance omenInstance)
        {
            austraOmensHandler.ApianLampOmenDataActive = true;
            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            austraOmensHandler.ApianLampOmenDataActive = false;
            
            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            // Smart.Format fills the dodge line with MinimumDodgeAmountOnAustra. The raw localized
            // description goes last, on its own line.
            return base.OmenConvertedDescription() + "\n" +
                   Smart.Format(localizationManager.GetLocalizedDodgeCantBeLower(), effectsList.DodgeEffect.MinimumDodgeAmountOnAustra) + "\n" + GetOmenRawLocalizedDescription();
        }
    }
}
