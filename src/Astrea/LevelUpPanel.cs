/*
 * Initialize activates the panel, writes the reached level into the localized level-up line
 * through Smart.Format, then fades the panel in. Each call rewrites the text, so the panel can be
 * shown again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    /// <summary>
    /// Announces the character level just reached.
    /// </summary>
    public class LevelUpPanel : MonoBehaviour
    {
        private const string levelUpID = "LevelUp";

        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private TextMeshProUGUI levelUpText;

        public void Initialize(int characterLevel)
        {
            gameObject.SetActive(true);
            levelUpText.SetText(Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(levelUpID), characterLevel));
            fadeCanvasGroup.Fade(true);
        }
    }
}
