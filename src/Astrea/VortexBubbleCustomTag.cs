/*
 * Tag whose description wraps the base tag text in a fixed localized template, together with
 * details read from a linked vortex bubble effect: its name, the purify or corruption word picked
 * by the negated CorruptedBubble flag, and its trigger threshold.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "VortexBubbleCustomTag", menuName = "Data/Battle/Battle Actions/Tags/VortexBubbleCustomTag", order = 0)]
    public class VortexBubbleCustomTag : Tag
    {
        private const string vortexBubbleTagBaseDescriptionID = "VortexBubbleTagBaseDescription";

        [SerializeField]
        private VortexBubbleEffect vortexBubbleEffect;

        public override string GetTagDescription()
        {
            return Smart.Format(LocalizationManager.Instance.GetLocalizedString(vortexBubbleTagBaseDescriptionID), 
                base.GetTagDescription(), vortexBubbleEffect.GetEffectName(), LocalizationManager.Instance.GetLocalizedPurifyOrCorruptionWord(!vortexBubbleEffect.CorruptedBubble), vortexBubbleEffect.PurifyCorruptAmountToTrigger);
        }
    }
}
