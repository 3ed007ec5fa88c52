/*
 * Each activation casts the empower action on the owner with the full stack amount and spends no
 * stacks. Its description has two lines: its own empower text, then the description of the torment
 * effect.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "VendettaEffect", menuName = "Data/Battle/Effects/Vendetta Effect")]
    public class VendettaEffect : Effect
    {
        [SerializeField] private DefaultEffectAction empowerAction;
        [SerializeField] private Effect tormentEffect;
        
        /// <summary>
        /// The X form passes -1 to the empower text and EffectsValues.NO_VALUE to the torment text
        /// rather than sharing one value.
        /// </summary>
        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            return GetVendettaDescription(-1, EffectsValues.NO_VALUE);
        }
        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            // With a concrete amount, both lines show the same number, so 2 stacks describe an
            // empower of 2 and a torment of 2.
            return GetVendettaDescription(amount, amount);
        }

        private string GetVendettaDescription(int empowerAmount, int tormentAmount)
        {
            return GetDefaultVendettaDescription(empowerAmount) + "\n" + GetTormentDescription(tormentAmount);
        }

        private string GetDefaultVendettaDescription(int amount)
        {
            // The localized text is filled with a receive sentence naming the effect that the
            // empower action applies.
            return Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedEffectOwnerReceiveEffectFormatted(empowerAction.Effect, amount));
        }
        private string GetTormentDescription(int amount)
        {
            return tormentEffect.GetEffectDescription(amount);
        }

        /// <summary>
        /// Example: 2 stacks cast the empower action with 2 and return 2.
        /// </summary>
        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            ApplyEmpower(effectOwner, amount);
            return amount;
        }

        private void ApplyEmpower(GameObject effectOwner, int amount)
        {
            empowerAction.CastTargetAmount(effectOwner, amount);
        }
    }
}
