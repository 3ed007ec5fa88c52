/*
 * A reward choice whose result text is a localized pattern filled with the epic die count,
 * optionally wrapped in the localized end-dot format. The override ignores the text id it is given
 * and always uses the fixed key with the configured amount.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    /// <summary>
    /// A choice that gives several epic dice at once; its result line names how many.
    /// </summary>
    [CreateAssetMenu(fileName = nameof(GainMultipleEpicDieRewardEventAction), menuName = "Data/BattleSceneSetups/Events/EventActions/GainMultipleEpicDieRewardEventAction")]
    public class GainMultipleEpicDieRewardEventAction : RewardEventAction
    {
        private const string gainMultipleEpicDieID = "GainMultipleEpicDie";

        [Header("Epic Dice")]
        [SerializeField] private int epicDieAmount = 2;

        public string GetEventButtonResultText()
        {
            return GetEventButtonResultText(epicDieAmount);
        }

        public string GetEventButtonResultText(int epicDieAmount)
        {
            // Smart.Format fills the localized pattern with the count, which is 2 by default.
            string resultText = Smart.Format(GetLocalizedString(gainMultipleEpicDieID), epicDieAmount);

            // The localized format wraps the finished sentence rather than appending to the
            // pattern.
            if (addDotAtTheEnd)
                resultText = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDotAtTheEndFormat(), resultText);

            return resultText;
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            return GetEventButtonResultText();
        }
    }
}
