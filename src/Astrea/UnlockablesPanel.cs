/*
 * Shows one unlock at a time, either a character or new difficulty levels, and on continue fades
 * out and fires the event that matches what was shown. Both Initialize methods first hide every
 * section and then fill only their own. They then activate the panel, fade it in and register it
 * with the input manager. ContinueButtonPressed tells the two cases apart by whether the character
 * section is active.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Announces what the run unlocked: a character, or new difficulty levels. The continue button
    /// hides it and hands on to what follows the unlock it showed: onContinueButtonPressed after a
    /// character, onDifficultyUnlockedContinueButtonPressed after difficulty levels.
    /// </summary>
    public class UnlockablesPanel : MonoBehaviour
    {
        /// <summary>
        /// Localization key of a smart-format string that receives the character's localized name.
        /// </summary>
        private const string characterUnlockedID = "CharacterUnlocked";

        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;

        [Header("Character")]
        [SerializeField] private GameObject characterUnlockedGameObject;
        [SerializeField] private Image characterAvatarImage;
        [SerializeField] private TextMeshProUGUI characterUnlockedText;

        [Header("Difficulty Levels")]
        [SerializeField] private DifficultyLevelIconAndLevelPanelUnlockables anomalyLevelPanelUnlockables;
        [SerializeField] private DifficultyLevelIconAndLevelPanelUnlockables astreaLevelPanelUnlockables;

        [Header("Continue")]
        [SerializeField] private UnityEvent onContinueButtonPressed;
        [SerializeField] private UnityEvent onDifficultyUnlockedContinueButtonPressed;

        public void InitializeCharacterUnlockedOnly(Character character)
        {
            HideAll();

            characterUnlockedGameObject.SetActive(true);
            characterAvatarImage.sprite = character.AvatarSprite;
            characterUnlockedText.SetText(Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(characterUnlockedID), character.LocalizedCharacterName));

            Show();
        }

        /// <summary>
        /// If both level flags are false, no section is filled but the panel still shows, and
        /// continue then fires onDifficultyUnlockedContinueButtonPressed.
        /// </summary>
        public void InitializeDifficultyUnlockedOnly(bool anomalyLevelUnlocked, bool astreaLevelUnlocked, bool hiddenDifficultyLevelUnlocked)
        {
            HideAll();

            if (anomalyLevelUnlocked)
            {
                // The hidden-level flag goes unchanged to whichever level panels are initialized.
                anomalyLevelPanelUnlockables.Initialize(hiddenDifficultyLevelUnlocked);
            }

            if (astreaLevelUnlocked)
            {
                astreaLevelPanelUnlockables.Initialize(hiddenDifficultyLevelUnlocked);
            }

            Show();
        }

        public void ContinueButtonPressed()
        {
            // The event is chosen before the fade starts, and the callback deactivates the panel
            // before it invokes that event.
            UnityEvent next = characterUnlockedGameObject.activeSelf ? onContinueButtonPressed : onDifficultyUnlockedContinueButtonPressed;
            fadeCanvasGroup.Fade(false, () =>
            {
                gameObject.SetActive(false);
                next?.Invoke();
            });
        }

        private void Show()
        {
            gameObject.SetActive(true);
            fadeCanvasGroup.Fade(true);
            ReferenceSingleton<InputManager>.Instance.InitializeUnlockablesPanel(this);
        }

        /// <summary>
        /// Resets every section, so the character section is active only after
        /// InitializeCharacterUnlockedOnly.
        /// </summary>
        private void HideAll()
        {
            characterUnlockedGameObject.SetActive(false);
            anomalyLevelPanelUnlockables.gameObject.SetActive(false);
            astreaLevelPanelUnlockables.gameObject.SetActive(false);
        }
    }
}
