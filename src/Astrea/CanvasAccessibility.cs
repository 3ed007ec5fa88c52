/*
 * Manages the accessibility tab: language, screen shake, disabling VFX and data-collection
 * consent. Initialize loads each setting from SaveSystem into its widget and records a cached
 * copy, and in the battle scene the language dropdown is locked. Language changes take effect at
 * once through OnValueChanged, while the toggles wait for SaveSettings, which persists every
 * setting and raises the matching events. ResetSettings returns the widgets to the cached values.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GalreNia.Events;
using TMPro;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace Astrea
{
    public class CanvasAccessibility : MonoBehaviour
    {
        [Header("Game Controller")]
        [SerializeField] private GameController gameController;

        [Header("Save System")]
        [SerializeField] private SaveSystem saveSystem;

        [Header("Components")]
        [SerializeField] private Canvas accessibilityCanvas;

        [SerializeField] private RectTransform rectTransformVLayoutContent;

        [Header("Language Settings")]
        [SerializeField] private Locale[] locales;

        [SerializeField] private GameObject lockedLanguageIcon;

        [SerializeField] private TMP_Dropdown languageTMPDropdown;

        [SerializeField] private DropdownLocalizer languageDropdownLocalizer;

        [SerializeField] private VoidEvent OnLanguageChanged;

        /// <summary>
        /// The fallback tables of these font assets are rebuilt on every language change. Because
        /// they are shared assets, the change reaches all text that uses them.
        /// </summary>
        [SerializeField] private List<TMP_FontAsset> defaultFontAssets;

        /// <summary>
        /// This pairing is optional; a base font with no entry gets no extra-characters fallback.
        /// </summary>
        [SerializeField] private List<ExtraCharactersFontAssetAttached> extraCharactersFontAssetsAttached;

        [SerializeField] private TMP_FontAsset japaneseFontAsset;

        [SerializeField] private TMP_FontAsset simplifiedChineseFontAsset;

        [SerializeField] private TMP_FontAsset traditionalChineseFontAsset;

        [Header("Disable VFX Setting")]
        [SerializeField] private Toggle disableVFXSettingToggle;
        [SerializeField] private BoolEvent OnDisableVFXToggle;

        [Header("Screen Shake")]
        [SerializeField] private Toggle screenshakeToggle;
        [SerializeField] private BoolEvent OnScreenShakeToggle;

        [Header("Data Collection")]
        [SerializeField] private Toggle dataCollectionToggle;

        /// <summary>
        /// These are the last loaded or saved values, which ResetSettings restores.
        /// cacheLanguageIndex is the committed language, while
        /// LanguagesIndexes.CurrentLanguageIndex may hold an unsaved pick.
        /// </summary>
        private bool screenshakeCache = true;

        private int cacheLanguageIndex;
        private bool disableVFXSettingCache;
        private bool dataCollectionCache;

        public void Initialize(bool onlyVisual)
        {
            // The scene check runs before loading so the dropdown lock matches the current scene.
            // onlyVisual only affects the language; the other settings always reload.
            VerifySceneToLockLanguage();

            LoadLanguage(onlyVisual);
            LoadScreenshake();
            LoadDisableVFXSetting();
            LoadDataCollection();
        }

        private void LoadLanguage(bool onlyVisual)
        {
            languageDropdownLocalizer.Initialize();

            // With no saved key, LanguagesIndexes picks the first-time index; otherwise the saved
            // index is used.
            if (!saveSystem.HasLanguageSaveKey())
            {
                LanguagesIndexes.SetupFirstTime();
            }
            else
            {
                LanguagesIndexes.CurrentLanguageIndex = saveSystem.LoadLanguage();
            }

            cacheLanguageIndex = LanguagesIndexes.CurrentLanguageIndex;

            // SetValueWithoutNotify shows the index without firing the dropdown's onValueChanged,
            // so OnValueChanged does not run here.
            languageTMPDropdown.SetValueWithoutNotify(LanguagesIndexes.CurrentLanguageIndex);

            // With onlyVisual, the locale and font fallbacks are left untouched.
            if (onlyVisual)
            {
                return;
            }

            // locales is indexed by the language index, so its order must match the dropdown
            // options and LanguagesIndexes.
            LocalizationSettings.SelectedLocale = locales[LanguagesIndexes.CurrentLanguageIndex];

            UpdateFontAssetsFallbacks();
        }

        /// <summary>
        /// Rebuilds each default font's fallback list from scratch. It clears the list, adds the
        /// paired extra-characters font (first match by base font) if there is one, then appends
        /// one CJK font for simplified Chinese, traditional Chinese or Japanese. TextMeshPro
        /// searches fallbacks in order, so for Japanese a font ends as [extra, japanese], or just
        /// [japanese] with no pairing. Other languages end with at most the extra font.
        /// </summary>
        private void UpdateFontAssetsFallbacks()
        {
            defaultFontAssets.InteractThroughItems(fontAsset =>
            {
                // Clearing first stops fallbacks from earlier language switches piling up.
                fontAsset.fallbackFontAssetTable.Clear();

                var temp = extraCharactersFontAssetsAttached.Find(s => s.baseFontAsset == fontAsset);

                if (temp != null)
                {
                    fontAsset.fallbackFontAssetTable.Add(temp.extraCharactersFontAsset);
                }
            });

            if (LanguagesIndexes.IsCurrentLanguageSimplifiedChinese())
            {
                defaultFontAssets.InteractThroughItems(fontAsset =>
                {
                    fontAsset.fallbackFontAssetTable.Add(simplifiedChineseFontAsset);
                });
            }
            else if (LanguagesIndexes.IsCurrentLanguageTraditionalChinese())
            {
                defaultFontAssets.InteractThroughItems(fontAsset =>
                {
                    fontAsset.fallbackFontAssetTable.Add(traditionalChineseFontAsset);
                });
            }
            else if (LanguagesIndexes.IsCurrentLanguageJapanese())
            {
                defaultFontAssets.InteractThroughItems(fontAsset =>
                {
                    fontAsset.fallbackFontAssetTable.Add(japaneseFontAsset);
                });
            }
        }

        /// <summary>
        /// The language can't change in the battle scene. Elsewhere the dropdown is re-enabled, so
        /// a later Initialize call updates the lock for the new scene.
        /// </summary>
        private void VerifySceneToLockLanguage()
        {
            if (GameScenesUtils.IsBattleScene())
            {
                DisableLanguage();
            }
            else
            {
                EnableLanguage();
            }
        }

        private void EnableLanguage()
        {
            languageTMPDropdown.interactable = true;
            lockedLanguageIcon.SetActive(false);
        }

        private void DisableLanguage()
        {
            languageTMPDropdown.interactable = false;
            lockedLanguageIcon.SetActive(true);
        }

        /// <summary>
        /// Writes only when the live index differs from the committed one, then records it as
        /// committed.
        /// </summary>
        private void SaveLanguage()
        {
            if (cacheLanguageIndex != LanguagesIndexes.CurrentLanguageIndex)
            {
                cacheLanguageIndex = LanguagesIndexes.CurrentLanguageIndex;
                saveSystem.SaveLanguage(LanguagesIndexes.CurrentLanguageIndex);
            }
        }

        private void LoadScreenshake()
        {
            // With no saved key, screen shake starts on.
            if (!saveSystem.HasScreenShakeSaveKey())
            {
                screenshakeToggle.isOn = true;
            }
            else
            {
                screenshakeToggle.isOn = saveSystem.LoadScreenShake();
            }

            screenshakeCache = screenshakeToggle.isOn;
        }

        /// <summary>
        /// Always writes and raises OnScreenShakeToggle, even when the value hasn't changed.
        /// </summary>
        public void SaveScreenshake()
        {
            screenshakeCache = screenshakeToggle.isOn;
            saveSystem.SaveScreenShake(screenshakeCache);
            OnScreenShakeToggle.Raise(screenshakeCache);
        }

        private void LoadDisableVFXSetting()
        {
            // With no saved key, VFX stay enabled (the toggle is off).
            if (!saveSystem.HasDisableVFXSettingSaveKey())
            {
                disableVFXSettingToggle.isOn = false;
            }
            else
            {
                disableVFXSettingToggle.isOn = saveSystem.LoadDisableVFXSetting();
            }

            disableVFXSettingCache = disableVFXSettingToggle.isOn;
        }

        public void SaveDisableVFXSetting()
        {
            disableVFXSettingCache = disableVFXSettingToggle.isOn;
            saveSystem.SaveDisableVFXSetting(disableVFXSettingCache);
            OnDisableVFXToggle.Raise(disableVFXSettingCache);
        }

        private void LoadDataCollection()
        {
            // With no saved key, consent starts off.
            if (!saveSystem.HasAgreementSaveKey())
            {
                dataCollectionToggle.isOn = false;
            }
            else
            {
                dataCollectionToggle.isOn = saveSystem.LoadAgreement();
            }

            dataCollectionCache = dataCollectionToggle.isOn;
        }

        /// <summary>
        /// Unlike the other savers, this returns early when nothing changed. AnalyticsManager
        /// therefore hears ConsentGiven or ConsentRefused only on an actual change.
        /// </summary>
        public void SaveDataCollection()
        {
            if (dataCollectionCache == dataCollectionToggle.isOn)
            {
                return;
            }

            dataCollectionCache = dataCollectionToggle.isOn;
            saveSystem.SaveAgreement(dataCollectionCache);

            if (dataCollectionCache)
            {
                ReferenceSingleton<AnalyticsManager>.Instance.ConsentGiven();
            }
            else
            {
                ReferenceSingleton<AnalyticsManager>.Instance.ConsentRefused();
            }
        }

        /// <summary>
        /// The language reverts only if a different one is active. Assigning dropdown.value, unlike
        /// SetValueWithoutNotify, fires the dropdown's onValueChanged, and the locale is also set
        /// directly here. Assigning isOn on the toggles notifies their listeners as well.
        /// </summary>
        public void ResetSettings()
        {
            if (LanguagesIndexes.CurrentLanguageIndex != cacheLanguageIndex)
            {
                languageTMPDropdown.value = cacheLanguageIndex;
                LocalizationSettings.SelectedLocale = locales[cacheLanguageIndex];
            }

            screenshakeToggle.isOn = screenshakeCache;
            disableVFXSettingToggle.isOn = disableVFXSettingCache;
            dataCollectionToggle.isOn = dataCollectionCache;
        }

        /// <summary>
        /// Saves the language first, then each toggle from its current widget state.
        /// </summary>
        public void SaveSettings()
        {
            SaveLanguage();
            SaveScreenshake();
            SaveDisableVFXSetting();
            SaveDataCollection();
        }

        public void AccessibilityTabPressed()
        {
            accessibilityCanvas.gameObject.SetActive(true);
            accessibilityCanvas.enabled = true;
        }

        public void OtherTabPressed()
        {
            accessibilityCanvas.gameObject.SetActive(false);
            accessibilityCanvas.enabled = false;
        }

        /// <summary>
        /// Applies a dropdown pick at once and saves nothing until SaveSettings. The index must be
        /// assigned before UpdateFontAssetsFallbacks, because that method reads
        /// CurrentLanguageIndex to choose the CJK fallback.
        /// </summary>
        public void OnValueChanged(int value)
        {
            LocalizationSettings.SelectedLocale = locales[value];
            LanguagesIndexes.CurrentLanguageIndex = value;
            UpdateFontAssetsFallbacks();
            OnLanguageChanged.Raise();
        }

        public void OnIntroductionCutsceneButtonClick()
        {
            gameController.GoToIntroCutscene();
        }

        /// <summary>
        /// Pairs a base font with the font placed first in its fallback table.
        /// </summary>
        [System.Serializable]
        public class ExtraCharactersFontAssetAttached
        {
            public TMP_FontAsset baseFontAsset;
            public TMP_FontAsset extraCharactersFontAsset;
        }
    }
}
