/*
 * Builds the text for a modifier effect, and re-checks a linked effect when stacks of the modifier
 * are gained. For the KARMA and ASTRIUM types, the description combines a shared localized string
 * with three values: the linked effect's name, the stack amount, and the linked trigger threshold
 * minus MaxEffectAmount. The KARMACORRUPTION type uses the asset's own description entry and a
 * fixed last value of 1. Initialize forwards to EffectIncreased, which calls
 * IsEffectActiveWithActivation on the linked effect with both flags false, except for
 * KARMACORRUPTION. KarmaEffect reads stacks of assets of this class as guilt and forgiveness.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BaseDecreaseActivationAmountEffect", menuName = "Data/Battle/Effects/Orion/BaseDecreaseActivationAmount Effect")]
    public class BaseDecreaseActivationAmountEffect : Effect
    {
        /// <summary>
        /// Key of the localized string that the KARMA and ASTRIUM types share.
        /// </summary>
        const string baseDecreaseActivationAmountID = "BaseDecreaseActivationAmount";

        [Header("Base Decrease Activation Amount Effect")]
        [SerializeField] BaseDecreaseActivationAmountEffectType baseDecreaseActivationAmountEffectType;
        public enum BaseDecreaseActivationAmountEffectType
        {
            KARMA,
            ASTRIUM,
            KARMACORRUPTION
        }

        /// <summary>
        /// Must be a KarmaEffect for KARMA and an AstriumEffect for ASTRIUM, because
        /// GetEffectDescription casts it with `as` and reads a property from the result without a
        /// null check.
        /// </summary>
        [SerializeField] Effect effect;

        protected override string GetLocalizedDescription()
        {
            // KARMACORRUPTION keeps the asset's own entry. The other two types share the entry
            // named by baseDecreaseActivationAmountID.
            if (baseDecreaseActivationAmountEffectType == BaseDecreaseActivationAmountEffectType.KARMACORRUPTION)
            {
                return base.GetLocalizedDescription();
            }
            else
            {
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(baseDecreaseActivationAmountID);
            }

        }

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string baseDecreaseActivationAmountDescription = GetLocalizedDescription();
            int modifiedNumber;
            if (baseDecreaseActivationAmountEffectType == BaseDecreaseActivationAmountEffectType.KARMA)
            {
                // The threshold left when this effect is at full stacks. For example,
                // AmountToTriggerKarma 5 and MaxEffectAmount 2 give 3.
                modifiedNumber = (effect as KarmaEffect).AmountToTriggerKarma - MaxEffectAmount;
            }
            else if (baseDecreaseActivationAmountEffectType == BaseDecreaseActivationAmountEffectType.ASTRIUM)
            {
                modifiedNumber = (effect as AstriumEffect).AmountToTriggerAstrium - MaxEffectAmount;
            }
            else
            {
                // KARMACORRUPTION has no linked threshold, so 1 fills the last placeholder.
                modifiedNumber = 1;
            }

            // With NO_VALUE the amount slot is filled through
            // GetEffectDescriptionWithAmountReplacedWithX instead of a number.
            if (amount == EffectsValues.NO_VALUE)
            {
                if (baseDecreaseActivationAmountEffectType == BaseDecreaseActivationAmountEffectType.KARMACORRUPTION)
                {
                    // This template has no effect-name slot, so the amount fills the first
                    // placeholder.
                    baseDecreaseActivationAmountDescription = GetEffectDescriptionWithAmountReplacedWithX(baseDecreaseActivationAmountDescription, GetNumberToReplaceWithX(), modifiedNumber);
                }
                else
                {
                    baseDecreaseActivationAmountDescription = GetEffectDescriptionWithAmountReplacedWithX(baseDecreaseActivationAmountDescription, effect.GetEffectName(), GetNumberToReplaceWithX(), modifiedNumber);
                }
            }
            else
            {
                if (baseDecreaseActivationAmountEffectType == BaseDecreaseActivationAmountEffectType.KARMACORRUPTION)
                {
                    baseDecreaseActivationAmountDescription = Smart.Format(baseDecreaseActivationAmountDescription, amount, modifiedNumber);
                }
                else
                {
                    // Argument order is name, amount, modified threshold, matching placeholders
                    // {0}, {1} and {2}.
                    baseDecreaseActivationAmountDescription = Smart.Format(baseDecreaseActivationAmountDescription, effect.GetEffectName(), amount, modifiedNumber);
                }
            }
            return baseDecreaseActivationAmountDescription + AppendedDescription();
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // The first application and later increases share one path.
            EffectIncreased(effectAmount, effectOwner, source);
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // KARMACORRUPTION has no linked effect to re-check, so gaining stacks does nothing
            // here.
            if (baseDecreaseActivationAmountEffectType != BaseDecreaseActivationAmountEffectType.KARMACORRUPTION)
            {
                effectOwner.GetComponent<UnitEffects>().IsEffectActiveWithActivation(effect, false, false);
            }
        }
    }
}
