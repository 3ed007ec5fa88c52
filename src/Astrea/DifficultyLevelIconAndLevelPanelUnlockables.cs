/*
 * Shows the "difficulty level unlocked" entry on the unlockables screen. Initialize activates the
 * object, picks the hidden or regular level sprite from the DifficultyLevel asset, and sets a
 * localized message. For the hidden level the message is a fixed string; otherwise a format string
 * is filled with the unlocked level number that PlayerData reports. The asset's AnomalyLevel flag
 * chooses between the anomaly and Astrea variants of every key and number.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class DifficultyLevelIconAndLevelPanelUnlockables : MonoBehaviour
    {
        private const string anomalyLevelUnlockedWithNumberID = "AnomalyLevelUnlockedWithNumberAndExclamation";
        private const string astreaLevelUnlockedWithNumberID = "AstreaLevelUnlockedWithNumberAndExclamation";
        private const string hiddenAnomalyLevelUnlockedWithExclamationID = "HiddenAnomalyLevelUnlockedWithExclamation";
        private const string hiddenAstreaLevelUnlockedWithExclamationID = "HiddenAstreaLevelUnlockedWithExclamation";

        [SerializeField] private PlayerData playerData = null;
        [SerializeField] private TextMeshProUGUI unlockedItemText = null;
        [SerializeField] private ZoomableInstance zoomableIcon = null;
        [SerializeField] private Image difficultyLevelIcon = null;
        [SerializeField] private DifficultyLevel difficultyLevel = null;

        /// <summary>
        /// Exposes the zoomable icon so other code can work with it directly.
        /// </summary>
        public ZoomableInstance ZoomableIcon
        {
            get
            {
                return zoomableIcon;
            }
        }

        public void Initialize(bool hiddenDifficultyLevelUnlocked)
        {
            gameObject.SetActive(true);

            difficultyLevelIcon.sprite = hiddenDifficultyLevelUnlocked ? difficultyLevel.HiddenLevelSprite : difficultyLevel.NonHiddenLevelSprite;

            if (hiddenDifficultyLevelUnlocked)
            {
                unlockedItemText.SetText(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(difficultyLevel.AnomalyLevel ? hiddenAnomalyLevelUnlockedWithExclamationID : hiddenAstreaLevelUnlockedWithExclamationID), true);
            }
            else
            {
                // The localized text is used as a format string, and the anomaly or Astrea
                // unlocked number from PlayerData fills its placeholder.
                unlockedItemText.SetText(string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(difficultyLevel.AnomalyLevel ? anomalyLevelUnlockedWithNumberID : astreaLevelUnlockedWithNumberID), difficultyLevel.AnomalyLevel ? playerData.GetAnomalyLevelUnlockedNumberForUnlockables() : playerData.GetAstreaLevelUnlockedNumberForUnlockables()), true);
            }
        }
    }
}
