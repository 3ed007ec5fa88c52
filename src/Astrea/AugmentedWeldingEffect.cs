/*
 * Raises the owner's maximum corruption through its CompanionCorruptionStats. On first application
 * it runs InitializeAugmentedWelding before adding effectAmount, and each later increase adds only
 * the new amount.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AugmentedWelding", menuName = "Data/Battle/Effects/Hevelius/AugmentedWelding Effect")]
    public class AugmentedWeldingEffect : Effect
    {
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            effectOwner.GetComponent<CompanionCorruptionStats>().InitializeAugmentedWelding();
            effectOwner.GetComponent<CompanionCorruptionStats>().IncreaseMaxCorruption(effectAmount);
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            effectOwner.GetComponent<CompanionCorruptionStats>().IncreaseMaxCorruption(effectAmount);
        }
    }
}
