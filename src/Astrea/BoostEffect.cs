/*
 * Each activation marks the owner's dice activation as boosted and counts the effect down by one,
 * except at or above the infinity threshold, where the amount is kept.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BoostEffect", menuName = "Data/Battle/Effects/Boost Effect")]
    public class BoostEffect : Effect
    {
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // Amounts at or above that threshold use their own localized text instead of the
            // numbered base description.
            if (amount >= EffectsValues.INFINITY)
            {
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("BoostInf_D");
            }

            return base.GetEffectDescription(amount);
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            effectOwner.GetComponent<UnitsDiceActivation>().Boosted(true);

            if (effectAmount >= EffectsValues.INFINITY)
            {
                return effectAmount;
            }
            else
            {
                return effectAmount - 1;
            }
        }
    }
}
