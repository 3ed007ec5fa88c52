/*
 * When triggered, removes karma stacks from the owner equal to this effect's amount. It describes
 * this through GainOtherEffectEffect's inscription template, naming activateStarAbility.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RedemptionInscriptionEffect", menuName = "Data/Battle/Effects/Orion/RedemptionInscription Effect")]
    public class RedemptionInscriptionEffect : Effect
    {
        [Header("RedemptionInscription Effect")]
        [SerializeField] KarmaEffect karmaEffect;
        [SerializeField] GainOtherEffectEffect gainOtherEffectEffect;
        [SerializeField] ActivateStarAbility activateStarAbility;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // The amount goes straight to the decrease text, including NO_VALUE.
            return gainOtherEffectEffect.GetInscriptionBaseDescription(activateStarAbility, localizationManager.GetLocalizedDecreaseEffect(karmaEffect, amount, false)) + AppendedDescription();
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // Both flags are true, as in KarmaEffect's own stack removal.
            effectOwner.GetComponent<UnitEffects>().IsEffectActiveAndDecreaseEffect(karmaEffect, effectAmount, true, true);
            return effectAmount; // Casting an effect should not establish the number of turns for a new effect
        }
    }
}
