/*
 * Adds Concentration's amount to soul heat at the start of the turn. While the Bone Khopesh omen
 * is active, it also tells that omen when soul heat lands exactly on its 5 or 10 counter.
 */
using UnityEngine.Localization;

namespace Astrea
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "ConcentrationEffect", menuName = "Data/Battle/Effects/Sothis/Concentration Effect")]
    public class ConcentrationEffect : Effect
    {
        [Header("Soul Heat")]
        [SerializeField] private SoulHeat soulHeat;
        [SerializeField] private BoneKhopeshOmenData boneKhopeshOmenData;
        [SerializeField] private SothisOmensHandler sothisOmensHandler;

        protected override string GetLocalizedDescription()
        {
            return localizationManager.GetLocalizedAtTheStartOfYourTurn(true) + base.GetLocalizedDescription();
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // The milestone checks run only while soul heat is still below the 10 counter.
            if (sothisOmensHandler.IsBoneKhopeshOmenActive() && soulHeat.SoulHeatCounter < boneKhopeshOmenData.SoulHeat10Counter)
            {
                int soulHeatValue = soulHeat.SoulHeatCounter + effectAmount;

                if (!sothisOmensHandler.IsFervorousSundialOmenActive())
                {
                    // Without the Fervorous Sundial omen, the predicted value is capped at 10
                    // before it is compared.
                    soulHeatValue = Mathf.Min(soulHeatValue, 10);
                }
                
                // Both triggers need an exact match. If SoulHeat5Counter is 5 and soul heat starts
                // at 3, an amount of 2 fires it, while an amount of 4 reaches 7 and fires neither.
                if (soulHeatValue == boneKhopeshOmenData.SoulHeat10Counter)
                {
                    boneKhopeshOmenData.ConcentrationEffectSoulHeat10Triggered();
                }
                else if (soulHeat.SoulHeatCounter < boneKhopeshOmenData.SoulHeat5Counter && soulHeatValue == boneKhopeshOmenData.SoulHeat5Counter)
                {
                    boneKhopeshOmenData.ConcentrationEffectSoulHeat5Triggered();
                }
            }

            // Soul heat is modified by the full amount, whatever the checks above decided.
            soulHeat.ModifySoulHeat(effectAmount);
            return effectAmount;
        }
    }
}
