/*
 * Counts how many entries of the clearing reward are omen rewards and formats that count into this
 * choice's localized result line. When addDotAtTheEnd is set, it wraps the line in the localized
 * closing-dot format.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    /// <summary>
    /// A choice that gives several star blessings at once; its result line counts the blessings of
    /// its clearing reward.
    /// </summary>
    [CreateAssetMenu(fileName = nameof(GainMultipleStarBlessingsRewardEventAction), menuName = "Data/BattleSceneSetups/Events/EventActions/GainMultipleStarBlessingsRewardEventAction")]
    public class GainMultipleStarBlessingsRewardEventAction : RewardEventAction
    {
        private const string gainMultipleStarBlessingsID = "GainMultipleStarBlessings";

        public string GetEventButtonResultText()
        {
            // Example: a reward list with two OmenReward entries and one other reward gives 2. A
            // list with no omen rewards formats the line with 0.
            int starBlessingsAmount = 0;
            for (int i = 0; i < clearingReward.Rewards.Length; i++)
            {
                if (clearingReward.Rewards[i] is OmenReward)
                {
                    starBlessingsAmount++;
                }
            }

            string resultText = Smart.Format(GetLocalizedString(gainMultipleStarBlessingsID), starBlessingsAmount);

            if (addDotAtTheEnd)
                resultText = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDotAtTheEndFormat(), resultText);

            return resultText;
        }

        /// <summary>
        /// Whatever ID is passed, the counted line is returned, so callers going through the base
        /// class get it too.
        /// </summary>
        public override string GetEventButtonResultText(string resultTextID)
        {
            return GetEventButtonResultText();
        }
    }
}
