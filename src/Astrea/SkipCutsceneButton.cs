/*
 * Rebuilds its rect's layout at once on Start and on every language change, so the button's size
 * follows the new text. OnDestroy unsubscribes from the language event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class SkipCutsceneButton : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField]
        private RectTransform rectTransform;

        private void Start()
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);

            ReferenceSingleton<LocalizationManager>.Instance.OnLanguageChanged += HandleLanguageChanged;
        }

        private void HandleLanguageChanged()
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
        }

        private void OnDestroy()
        {
            // Without unsubscribing, later language changes would still call into this destroyed
            // component.
            ReferenceSingleton<LocalizationManager>.Instance.OnLanguageChanged -= HandleLanguageChanged;
        }
    }
}
