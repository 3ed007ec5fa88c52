/*
 * Effect on the corruption source that wraps another effect and forwards activation, sourced
 * activation and removal to it, returning the given amount. Its description is the wrapped
 * effect's description, shown with an infinite amount when hiddenLink is set, followed by the
 * localized stay-active line naming the sentinel.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea {
    [CreateAssetMenu(fileName = "CorruptionSourceCorruptionLinkEffect", menuName = "Data/Battle/Effects/Enemy/CorruptionSourceCorruptionLink Effect")]

    public class CorruptionSourceCorruptionLinkEffect : Effect
    {
        private const string corruptedLinkEffectStayActiveID = "CorruptedLinkEffectStayActive";
        [Header("Possible Effects")]
        [SerializeField] private Effect effect;
        /// <summary>
        /// Shows the wrapped effect with EffectsValues.INFINITY instead of the real amount.
        /// </summary>
        [SerializeField] private bool hiddenLink;
        /// <summary>
        /// Used only for its sentinel and assistant localization keys.
        /// </summary>
        [SerializeField] private CorruptionLinkEffect corruptionLinkEffect;

        public Effect Effect { get => effect; }

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string corruptedSentinelText = "Corrupted Sentinel";

            if (effectOwner != null)
            {
                // An owner named CorruptedHevelius gets the assistant key; other owners get the
                // sentinel key, and with no owner the CorruptedSentinel text is used.
                if(effectOwner.GetComponent<CorruptedAnimalInitializer>().CorruptedAnimalData.CorruptedAnimalName == "CorruptedHevelius")
                {
                    corruptedSentinelText = localizationManager.GetLocalizedString(corruptionLinkEffect.CorruptedAssistantID);
                }
                else
                {
                    corruptedSentinelText = localizationManager.GetLocalizedString(corruptionLinkEffect.CorruptedSentinelID);
                }
            }
            else
            {
                corruptedSentinelText = localizationManager.GetLocalizedString("CorruptedSentinel");
            }
            string corruptedLinkEffectStayActive = Smart.Format(localizationManager.GetLocalizedString(corruptedLinkEffectStayActiveID), corruptedSentinelText);
            return effect.GetEffectDescription(hiddenLink ? EffectsValues.INFINITY : amount) + "\n" + corruptedLinkEffectStayActive;
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // The wrapped effect's return value is discarded, so this wrapper's amount never
            // changes on activation.
            this.effect.ActivateEffect(effectAmount, effectOwner);
            return effectAmount;
        }

        public override int ActivateEffectWithSource(int effectAmount, GameObject effectOwner, GameObject source)
        {
            this.effect.ActivateEffectWithSource(effectAmount, effectOwner, source);
            return effectAmount;
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            this.effect.RemoveEffect(effectAmount, effectOwner);
        }
    }
}
