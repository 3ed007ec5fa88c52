/*
 * Fills the HUD panel with the current character's localized name and title, and its anomaly and
 * Astrea difficulty badges. Start sets badge visibility, resizes the separator line to fit the
 * number of visible badges, and shifts the joystick glyph when any badge is shown. The name and
 * title are written now if localization is ready, or later when the table-loaded event calls
 * OnLocalizedTableLoaded.
 */
using UnityEngine;
using TMPro;
using GalreNia.Events;
using UnityEngine.UI;

namespace Astrea
{
    public class CharacterInfoPanel : MonoBehaviour
    {
        [SerializeField] private PlayerData playerData = null;

        [SerializeField] private TextMeshProUGUI characterNameText = null;
        [SerializeField] private TextMeshProUGUI characterTitleText = null;

        [SerializeField] private DifficultyLevel anomalyLevel = null;
        [SerializeField] private GameObject anomalyLevelPanel = null;
        [SerializeField] private TextMeshProUGUI anomalyLevelText = null;
        [SerializeField] private Image anomalyLevelImage = null;

        [SerializeField] private DifficultyLevel astreaLevel = null;
        [SerializeField] private GameObject astreaLevelPanel = null;
        [SerializeField] private TextMeshProUGUI astreaLevelText = null;
        [SerializeField] private Image astreaLevelImage = null;

        [SerializeField] private RectTransform difficultyLevelsLine = null;

        [SerializeField] private float oneDifficultyLevelSize = 0f;
        [SerializeField] private float twoDifficultyLevelSize = 0f;

        [SerializeField] private RectTransform leftUpperHUDJoystickKeyboardGlyph = null;

        [SerializeField] private float difficultyLevelXPosition = -873.1f;

        /// <summary>
        /// Both badge texts are filled even when a panel is hidden, so the panel only needs to be
        /// activated later.
        /// </summary>
        private void Start()
        {
            bool isAnomalyLevelActive = playerData.CurrentCharacterAnomalyLevelActive;
            bool isAstreaHeartEnabled = playerData.CurrentCharacterAstreasHeartEnabled;

            anomalyLevelPanel.SetActive(isAnomalyLevelActive);
            SetDifficultyLevelText(anomalyLevelText, anomalyLevelImage, anomalyLevel, playerData.CurrentCharacterCurrentAnomalyLevel);

            astreaLevelPanel.SetActive(isAstreaHeartEnabled);
            SetDifficultyLevelText(astreaLevelText, astreaLevelImage, astreaLevel, playerData.CurrentCharacterCurrentAstreaLevel);

            // Both badges use the two-badge line length, exactly one uses the one-badge length,
            // and neither hides the line.
            if (isAnomalyLevelActive && isAstreaHeartEnabled)
            {
                difficultyLevelsLine.SetSizeDeltaY(twoDifficultyLevelSize);
            }
            else if (isAnomalyLevelActive || isAstreaHeartEnabled)
            {
                difficultyLevelsLine.SetSizeDeltaY(oneDifficultyLevelSize);
            }
            else
            {
                difficultyLevelsLine.gameObject.SetActive(false);
            }

            // The glyph moves only for joystick users and only when at least one badge takes up
            // space.
            if (InputManager.Instance.IsJoystickBeingUsed && (isAnomalyLevelActive || isAstreaHeartEnabled))
            {
                leftUpperHUDJoystickKeyboardGlyph.SetAnchoredPositionX(difficultyLevelXPosition);
            }

            // If the table is not loaded yet, the name and title stay unset until the table-loaded
            // event arrives.
            if (LocalizationManager.Instance.LocalizationTableLoaded)
            {
                OnLocalizedTableLoaded();
            }
        }

        /// <summary>
        /// The last entry of DifficultyLevelDatas counts as the hidden level and shows "?" with the
        /// hidden sprite; every other level shows its number.
        /// </summary>
        private void SetDifficultyLevelText(TextMeshProUGUI difficultyLevelLevelText, Image difficultyLevelImage, DifficultyLevel difficultyLevel, int currentDifficultyLevel)
        {
            // Example: with 6 entries, level 5 shows "?" and the hidden sprite, while levels 0 to
            // 4 show their digit and the normal sprite.
            if (currentDifficultyLevel == difficultyLevel.DifficultyLevelDatas.Length - 1)
            {
                difficultyLevelLevelText.SetText("?");
                difficultyLevelImage.sprite = difficultyLevel.HiddenLevelSprite;
            }
            else
            {
                difficultyLevelLevelText.SetText(currentDifficultyLevel.ToString());
                difficultyLevelImage.sprite = difficultyLevel.NonHiddenLevelSprite;
            }
        }

        #region Events

        /// <summary>
        /// Also used as the event handler when the localization table finishes loading.
        /// </summary>
        public void OnLocalizedTableLoaded()
        {
            Character currentCharacter = playerData.CurrentCharacter;

            characterNameText.SetText(currentCharacter.LocalizedCharacterName);
            characterTitleText.SetText(currentCharacter.LocalizedTitle);
        }

        #endregion
    }
}
