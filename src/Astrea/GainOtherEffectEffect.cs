/*
 * When triggered, casts effectAction on the owner for this effect's amount. The celestialRegret
 * flag chooses the description template: the Karma "when triggered" text, or an inscription
 * template that names a star ability. The same flag chooses which of the two references the
 * inspector shows. The two public template helpers are also called by PenitenceBurstEffect and
 * RedemptionInscriptionEffect.
 */
using NaughtyAttributes;

using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GainOtherEffectEffect", menuName = "Data/Battle/Effects/Orion/GainOtherEffect Effect")]
    public class GainOtherEffectEffect : Effect
    {
        const string inscriptionBaseID = "InscriptionBase";

        [Header("Gain Other Effect Effect")]
        [SerializeField] BattleActions.DefaultEffectAction effectAction;

        [SerializeField] bool celestialRegret;
        /// <summary>
        /// Only one of karmaEffect and activateStarAbility is set in the inspector. The description
        /// reads whichever one the flag selects.
        /// </summary>
        [SerializeField, ShowIf("celestialRegret")] KarmaEffect karmaEffect;
        [SerializeField, HideIf("celestialRegret")] ActivateStarAbility activateStarAbility;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string afterKarmaActivatedDescription = "";
            if (amount == EffectsValues.NO_VALUE)
            {
                // NO_VALUE becomes -1 before the action builds its text.
                amount = -1;
            }
            if (celestialRegret) 
            {
                afterKarmaActivatedDescription = GetKarmaActivatedBaseDescription(effectAction.GetActionDescription(amount).LowercaseFirst());
            }
            else
            {
                afterKarmaActivatedDescription = GetInscriptionBaseDescription(activateStarAbility, effectAction.GetActionDescription(amount).LowercaseFirst());
            }
            return afterKarmaActivatedDescription + AppendedDescription();
        }

        public string GetKarmaActivatedBaseDescription(string afterKarmaActivatedDescription)
        {
            // Placeholder {0} is the Karma effect's name and {1} is the caller's text.
            return Smart.Format(localizationManager.GetLocalizedWhenTriggered(), karmaEffect.GetEffectName(), afterKarmaActivatedDescription);
        }
        public string GetInscriptionBaseDescription(ActivateStarAbility activateStarAbilityExternal, string afterInscriptionBaseDescription)
        {
            // Placeholders: {0} is the ability name without modifiers, {1} is the caller's text,
            // and {2} is StarAbilityID.
            return Smart.Format(localizationManager.GetLocalizedString(inscriptionBaseID), activateStarAbilityExternal.GetLocalizedNameWithoutModifiers(), afterInscriptionBaseDescription, activateStarAbilityExternal.StarAbilityID);
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            effectAction.CastTargetAmount(effectOwner, effectAmount, null);
            return effectAmount; // Casting an effect should not establish the number of turns for a new effect
        }
    }
}
