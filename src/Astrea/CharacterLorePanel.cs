/*
 * Fills the character lore panel with data about PlayerData's current character whenever its
 * public initializer is called. It writes the name and title, complexity stars, XP gauge, lore
 * text, play-button label and character icon, and sets up the two difficulty panels. After each
 * group of text or visibility changes it forces an immediate layout rebuild on the matching
 * container, so the panels are sized to the new content in the same frame. In demo mode it hides
 * the XP gauge and moves and resizes the lore frames.
 */
using GalreNia.Events;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Astrea
{
    public class CharacterLorePanel : MonoBehaviour
    {
        /// <summary>
        /// Localization key whose translated text becomes the prefix of the play button label.
        /// </summary>
        private const string PLAY_WITH_ID = "PlayWith";

        [Header("Player Data")]
        [SerializeField] private PlayerData playerData = null;
        [SerializeField] private GameController gameController = null;

        [Header("Components")]
        [SerializeField] private CharacterIconPanel characterIconPanel = null;
        [SerializeField] private RectTransform nameAndTitlePanel = null;
        [SerializeField] private TextMeshProUGUI nameText = null;
        [SerializeField] private TextMeshProUGUI titleText = null;
        [SerializeField] private RectTransform complexityPanel = null;
        [SerializeField] private Image[] complexityStars = null;
        [SerializeField] private float complexityDisabledStarsAlpha = 0f;
        [SerializeField] private CharacterXPGaugePanel characterXPGaugePanel = null;
        [SerializeField] private RectTransform levelAndLoreFrame = null;
        [SerializeField] private float levelAndLoreFrameXSizeDelta = 550f;
        [SerializeField] private RectTransform loreTopicsAndDescriptionPanel = null;
        [SerializeField] private float loreTopicsAndDescriptionPanelXPositionDemo = -203f;
        [SerializeField] private TextMeshProUGUI professionText = null;
        [SerializeField] private TextMeshProUGUI astrariumText = null;
        [SerializeField] private TextMeshProUGUI planetText = null;
        [SerializeField] private TextMeshProUGUI descriptionText = null;
        [SerializeField] private DifficultyLevelPanel anomalyDifficultyLevelPanel = null;
        [SerializeField] private DifficultyLevelPanel astreaDifficultyLevelPanel = null;
        [SerializeField] private TextMeshProUGUI playButtonText = null;

        /// <summary>
        /// Rebuilds the complexity row once at startup, so its layout is settled even before the
        /// panel is first initialized.
        /// </summary>
        private void Start()
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(complexityPanel);
        }

        /// <summary>
        /// Every value shown here is read from playerData.CurrentCharacter at call time, so the
        /// current character must already be set when this runs.
        /// </summary>
        public void OnInitializeCharacterLorePanel()
        {
            string Localize(string id) => ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id);

            var currentCharacter = playerData.CurrentCharacter;

            nameText.text = currentCharacter.LocalizedCharacterName;
            titleText.text = currentCharacter.LocalizedTitle;
            // The name and title container is rebuilt right after its texts change, so it takes
            // its size from the new strings rather than the previous character's.
            LayoutRebuilder.ForceRebuildLayoutImmediate(nameAndTitlePanel);

            for (int i = 0; i < complexityStars.Length; i++)
            {
                // Star i is lit when its 1-based position is at most Complexity. For example, with
                // five stars and Complexity 3, stars 0 to 2 get alpha 1 and stars 3 and 4 get
                // complexityDisabledStarsAlpha.
                complexityStars[i].SetAlpha(i + 1 <= currentCharacter.Complexity ? 1f : complexityDisabledStarsAlpha);
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(complexityPanel);

            var isDemo = gameController.IsDemo;

            if (isDemo)
            {
                characterXPGaugePanel.gameObject.SetActive(false);
            }
            else
            {
                var currentCharacterLevel = currentCharacter.GetCharacterLevel();

                // A level of exactly 6 passes zero for both the current and the next XP, and the
                // per-level XP lookups are not called for it.
                if (currentCharacterLevel == 6)
                {
                    characterXPGaugePanel.Initialize(currentCharacterLevel, 0, 0);
                }
                else
                {
                    characterXPGaugePanel.Initialize(currentCharacterLevel, currentCharacter.GetCharacterCurrentLevelXP(currentCharacterLevel), currentCharacter.GetCharacterNextLevelXP(currentCharacterLevel));
                }
            }

            professionText.SetText(currentCharacter.LocalizedProfession, true);
            astrariumText.SetText(currentCharacter.LocalizedAstrarium, true);
            planetText.SetText(currentCharacter.LocalizedCharacterPlanetName, true);
            descriptionText.SetText(currentCharacter.LocalizedLore, true);

            // Only demo mode moves and resizes these frames; outside demo the position and size
            // set in the scene are left as they are.
            if (isDemo)
            {
                loreTopicsAndDescriptionPanel.SetAnchoredPositionX(loreTopicsAndDescriptionPanelXPositionDemo);
                levelAndLoreFrame.SetSizeDeltaX(levelAndLoreFrameXSizeDelta);
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(loreTopicsAndDescriptionPanel);

            // The label is the localized "PlayWith" string, a single space, then the character's
            // localized name.
            playButtonText.SetText(Localize(PLAY_WITH_ID) + " " + currentCharacter.LocalizedCharacterName, true);

            characterIconPanel.UpdateCharacterIcon(false, false);

            anomalyDifficultyLevelPanel.Initialize();
            astreaDifficultyLevelPanel.Initialize();
        }
    }
}
