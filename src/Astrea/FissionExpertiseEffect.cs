/*
 * Builds Fission Expertise's text from another effect's description and a phrase saying this
 * effect then decreases by 1.
 */
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "FissionExpertiseEffect", menuName = "Data/Battle/Effects/Orion/FissionExpertise Effect")]
    public class FissionExpertiseEffect : Effect
    {
        [Header("FissionExpertise Effect")]
        [SerializeField] private Effect effect;
        [SerializeField] private Effect serenityEffect;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string effectDescription = localizationManager.GetLocalizedThenDecreaseEffect(effect, 1);
            string serenityEffectDescription = "";

            // The serenity text is lowercased at its start and passed through RemoveLast so it can
            // sit inside the sentence. It fills the first placeholder, and the decrease phrase
            // fills the second.
            serenityEffectDescription = serenityEffect.GetEffectDescription(amount).LowercaseFirst().RemoveLast();

            return Smart.Format(GetLocalizedDescription(),
                serenityEffectDescription, effectDescription) + AppendedDescription();
        }
    }
}
