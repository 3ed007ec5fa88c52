/*
 * Enemy effect that carries a configured corruption value, shows it next to the amount in both
 * description forms, and makes the owner's instance of this effect blink when applied.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "CorruptedEnhanceEffect", menuName = "Data/Battle/Effects/Enemy/CorruptedEnhance Effect")]
    public class CorruptedEnhanceEffect : Effect
    {
        [SerializeField]
        private int newCorruptionValue;

        public int NewCorruptionValue => newCorruptionValue;

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
             // The placeholder number takes the amount's slot and newCorruptionValue follows it,
             // in the same order as the amount form below.
             return GetEffectDescriptionWithAmountReplacedWithX(localizedDescription, GetNumberToReplaceWithX(), newCorruptionValue);
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(), amount, newCorruptionValue);
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // Looks up this effect's own instance on the owner, so it expects the owner to already
            // hold it when Initialize runs.
            effectOwner.GetComponent<UnitEffects>().IsEffectActiveGetEffectInstance(this).PlayBlinkingFeedback();
        }
    }
}
