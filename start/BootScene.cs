// The boot scene (build index 0): settings applied, the logos, the save chosen and loaded, the
// analytics agreement on first launch, the objects kept across loads (music, autosave icon,
// localization, the scene loader), then the intro or the main menu.
using System.Linq;
using Astrea;
using GalreNia.Events;
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using AudioSettings = Astrea.AudioSettings;
using GraphicsSettings = Astrea.GraphicsSettings;

namespace Start
{
    /// <summary>
    /// Creates the boot scene's objects and passes the shared GameController and SaveSystem to each
    /// one. Setup gets the settings tabs, the agreement panel, the logos and the localization
    /// object, and runs start-up from them.
    /// </summary>
    public static class BootScene
    {
        // The locale codes in the order of LanguagesIndexes.
        static readonly string[] LocaleCodes = { "en", "pt-BR", "zh-Hans", "zh-Hant", "fr", "de", "ja", "ko", "ru", "es" };

        /// <summary>
        /// The order matters. The settings tabs, agreement panel, logos and localization object are
        /// made before Setup because Setup receives them all. Wire runs once, after everything
        /// exists.
        /// </summary>
        public static void Build()
        {
            // These two instances are shared. The initializer, analytics, settings tabs, agreement
            // panel and Setup all receive the same SaveSystem.
            GameController gameController = SceneParts.GameController;
            SaveSystem saveSystem = SceneParts.SaveSystem;

            SceneParts.MakeSceneSystems();

            // The joystick flag and the progression and list assets go to the initializer, which
            // Setup is given below.
            GameInitializer gameInitializer = SceneKit.Make<GameInitializer>("GameInitializer")
                .Set("isJoystick", SceneParts.IsJoystickBeingUsed)
                .Set("saveSystem", saveSystem)
                .Set("achievementsList", SceneKit.Asset<AchievementsList>("Lists/AchievementsList"))
                .Set("playerProgressionData", SceneKit.Asset<PlayerProgressionData>("Player/PlayerProgressionData"))
                .Set("omensListsList", SceneKit.Asset<OmensListsList>("Lists/OmensListsList"))
                .Set("dicesRewardsListsList", SceneKit.Asset<DicesRewardsListsList>("Lists/DicesRewardsListsList"))
                .Set("companionsListsList", SceneKit.Asset<CompanionsListsList>("Lists/CompanionsListsList"));

            AnalyticsManager analyticsManager = SceneKit.Make<AnalyticsManager>("AnalyticsManager")
                .Set("playerData", SceneKit.Asset<PlayerData>("Player/PlayerData"))
                .Set("saveSystem", saveSystem);

            // The settings tabs, applied at boot; their canvases stay hidden.
            GameObject settings = SceneKit.Make("Settings", null, false);
            // All three tabs are children of the inactive Settings object, so their canvases stay
            // hidden while Setup still holds the components.
            GraphicsSettings graphicsSettings = MakeGraphicsSettings(settings.transform, saveSystem);
            AudioSettings audioSettings = MakeAudioSettings(settings.transform, saveSystem);
            CanvasAccessibility canvasAccessibility = MakeCanvasAccessibility(settings.transform, gameController, saveSystem);

            // The splash: both logos, no art.
            RectTransform splash = SceneParts.Rect("Splash");
            // Neither Image gets a sprite here. Setup fades them between hideColor and
            // visibleColor.
            Image logo = SceneParts.Rect("Logo", splash).gameObject.AddComponent<Image>();
            Image fmodLogo = SceneParts.Rect("FmodLogo", splash).gameObject.AddComponent<Image>();

            // The agreement panel, shown by Setup on first launch.
            RectTransform panel = SceneParts.Rect("AnalyticsAgreementPanel", null, false);
            // The panel starts inactive and at zero alpha. When Setup enables it through
            // enableGameObjectsForAgreement, it starts fully transparent.
            CanvasGroup panelCanvasGroup = panel.gameObject.AddComponent<CanvasGroup>();
            panelCanvasGroup.alpha = 0f;
            FadeCanvasGroup panelFade = panel.gameObject.AddComponent<FadeCanvasGroup>();
            AnalyticsAgreementPanel agreementPanel = panel.gameObject.AddComponent<AnalyticsAgreementPanel>();
            SceneParts.Label("Text", panel, "AnalyticsAgreement_Text");
            // Yes comes first and No second, and zoomableInstances keeps that order.
            ZoomableInstance yes = SceneParts.Zoomable<ZoomableInstance>("Yes", panel, "AnalyticsAgreement_Yes", agreementPanel.OnAgreementButtonYes);
            ZoomableInstance no = SceneParts.Zoomable<ZoomableInstance>("No", panel, "AnalyticsAgreement_No", agreementPanel.OnAgreementButtonNo);
            agreementPanel
                .Set("saveSystem", saveSystem)
                .Set("zoomableInstances", new[] { yes, no })
                .Set("fadeCanvasGroup", panelFade)
                .Set("OnExitAnalyticsAgreementPanel", SceneKit.Asset<VoidEvent>("Events/OnExitAnalyticsAgreementPanel"));
            // Setup and the panel share the enter event asset. Setup raises it to open the panel,
            // and the panel answers with the exit event, which Setup hears (see
            // OnExitAnalyticsAgreementPanel below).
            SceneParts.OnVoid(panel.gameObject, "Events/OnEnterAnalyticsAgreementPanel", agreementPanel.OnEnterAnalyticsAgreementPanel);
            SceneParts.OnBool(panel.gameObject, "Events/OnInputChangedToMouseToggleObjects", agreementPanel.OnInputChangedToMouseToggleObjects);

            // Turned on by Setup after the agreement; it keeps itself across loads.
            GameObject localization = SceneKit.Make("LocalizationManager", null, false);
            // The table comes from SceneParts, and the loaded-table event is raised through the
            // shared asset, so other objects can wait on it.
            localization.AddComponent<LocalizationManager>()
                .Set("battleTable", new LocalizedStringTable(SceneParts.StringTable))
                .Set("OnLocalizedTableLoaded", SceneKit.Asset<VoidEvent>("Events/OnLocalizedTableLoaded"));

            // The logos change only in alpha, from white at alpha 0 to white. fromScale and
            // toScale are both one, so the scale tween leaves their size unchanged.
            Setup setup = SceneKit.Make<Setup>("Setup")
                .Set("gameInitializer", gameInitializer)
                .Set("analyticsManager", analyticsManager)
                .Set("gameController", gameController)
                .Set("saveSystem", saveSystem)
                .Set("graphicsSettings", graphicsSettings)
                .Set("audioSettings", audioSettings)
                .Set("canvasAccessibility", canvasAccessibility)
                .Set("analyticsAgreementPanel", agreementPanel)
                .Set("OnEnterAnalyticsAgreementPanel", SceneKit.Asset<VoidEvent>("Events/OnEnterAnalyticsAgreementPanel"))
                .Set("enableGameObjectsForAgreement", new[] { panel.gameObject })
                .Set("localizationManagerGameObject", localization)
                .Set("logo", logo)
                .Set("fmodLogo", fmodLogo)
                .Set("fadeInDuration", 1f)
                .Set("fadeOutDuration", 1f)
                .Set("scaleDuration", 1f)
                .Set("hideColor", new Color(1f, 1f, 1f, 0f))
                .Set("visibleColor", Color.white)
                .Set("fromScale", Vector3.one)
                .Set("toScale", Vector3.one);
            // Closes the agreement handshake: the panel's exit event hands control back to Setup.
            SceneParts.OnVoid(setup.gameObject, "Events/OnExitAnalyticsAgreementPanel", setup.OnExitAnalyticsAgreementPanel);
            // The boot scene is ready for the next scene once it has started.
            setup.Add<UnityEventInstance>().Set("invokeOnStart", true).Set("Event", Event(setup.OnReadyToNextScene));

            // Kept across loads by their own Awake.
            BackgroundMusic backgroundMusic = SceneKit.Make<BackgroundMusic>("BackgroundMusic").Set("gameController", gameController);
            // Any raiser of OnStopCurrentBGM stops the music, since the asset is the only link.
            SceneParts.OnVoid(backgroundMusic.gameObject, "Events/OnStopCurrentBGM", backgroundMusic.OnStopCurrentBGM);

            AutoSave autoSave = SceneKit.Make<AutoSave>("AutoSave");
            RectTransform savingIcon = SceneParts.Rect("SavingIcon", autoSave.transform);
            // The saving icon starts invisible. OnStartSave and OnStopSave drive its
            // FadeCanvasGroup.
            savingIcon.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            autoSave.Set("fadeCanvasGroup", savingIcon.gameObject.AddComponent<FadeCanvasGroup>());
            SceneParts.OnVoid(autoSave.gameObject, "Events/OnStartSave", autoSave.OnStartSave);
            SceneParts.OnVoid(autoSave.gameObject, "Events/OnStopSave", autoSave.OnStopSave);

            // The loader for GameController's scene changes, with its full-screen fade.
            FadeTransitionHandler fadeTransitionHandler = SceneKit.Make<FadeTransitionHandler>("SceneLoader");
            RectTransform fade = SceneParts.Rect("FadeTransition", fadeTransitionHandler.transform);
            // A black overlay that covers the screen during scene changes.
            fade.gameObject.AddComponent<Image>().color = Color.black;
            CanvasGroup fadeCanvasGroup = fade.gameObject.AddComponent<CanvasGroup>();
            // At zero alpha, not interactable and not blocking raycasts, the overlay lets clicks
            // through until a fade begins.
            fadeCanvasGroup.alpha = 0f;
            fadeCanvasGroup.interactable = false;
            fadeCanvasGroup.blocksRaycasts = false;
            fadeTransitionHandler.Set("fadeCanvasGroup", fade.gameObject.AddComponent<FadeCanvasGroup>());
            // The int event carries the scene to load, and the handler loads it behind the fade.
            SceneParts.OnInt(fadeTransitionHandler.gameObject, "Events/OnFadeTransitionLoadSceneAsync", fadeTransitionHandler.OnFadeTransitionLoadSceneAsync);

            // Runs once, after every object of the scene is built.
            SceneKit.Wire();
        }

        /// <summary>
        /// Wraps one action in a new UnityEvent, so UnityEventInstance can call it on start.
        /// </summary>
        static UnityEngine.Events.UnityEvent Event(UnityEngine.Events.UnityAction action)
        {
            UnityEngine.Events.UnityEvent unityEvent = new UnityEngine.Events.UnityEvent();
            unityEvent.AddListener(action);
            return unityEvent;
        }

        /// <summary>
        /// The graphics tab carries its own Canvas. Its dropdowns and VSync toggle are its
        /// children.
        /// </summary>
        static GraphicsSettings MakeGraphicsSettings(Transform parent, SaveSystem saveSystem)
        {
            GameObject tab = SceneParts.Rect("Graphics", parent).gameObject;
            return tab.AddComponent<GraphicsSettings>()
                .Set("qualityDropdown", SceneKit.Make<TMP_Dropdown>("Quality", tab.transform))
                .Set("resolutionDropdown", SceneKit.Make<TMP_Dropdown>("Resolution", tab.transform))
                .Set("screenDropdown", SceneKit.Make<TMP_Dropdown>("ScreenMode", tab.transform))
                .Set("fpsDropdown", SceneKit.Make<TMP_Dropdown>("Fps", tab.transform))
                .Set("vsyncToggle", SceneKit.Make<Toggle>("VSync", tab.transform))
                .Set("graphicsCanvas", tab.AddComponent<Canvas>())
                .Set("saveSystem", saveSystem);
        }

        static AudioSettings MakeAudioSettings(Transform parent, SaveSystem saveSystem)
        {
            // The audio tab, with its own Canvas.
            GameObject tab = SceneParts.Rect("Audio", parent).gameObject;
            AudioSettings audioSettings = tab.AddComponent<AudioSettings>()
                .Set("audioCanvas", tab.AddComponent<Canvas>())
                .Set("saveSystem", saveSystem);
            // Each name gives three fields and three children with the same names. For "bgm" these
            // are bgmText, bgmSlider and bgmToggle. A name added here needs matching fields.
            foreach (string volume in new[] { "master", "bgm", "sfx" })
            {
                audioSettings
                    .Set(volume + "Text", SceneKit.Make<TextMeshProUGUI>(volume + "Text", tab.transform))
                    .Set(volume + "Slider", SceneKit.Make<Slider>(volume + "Slider", tab.transform))
                    .Set(volume + "Toggle", SceneKit.Make<Toggle>(volume + "Toggle", tab.transform));
            }
            return audioSettings;
        }

        static CanvasAccessibility MakeCanvasAccessibility(Transform parent, GameController gameController, SaveSystem saveSystem)
        {
            GameObject tab = SceneParts.Rect("Accessibility", parent).gameObject;
            // One dropdown is both the language selector and the host of its DropdownLocalizer.
            TMP_Dropdown language = SceneKit.Make<TMP_Dropdown>("Language", tab.transform);
            // The locale array follows LocaleCodes, so each dropdown index maps to the code at
            // that position.
            return tab.AddComponent<CanvasAccessibility>()
                .Set("gameController", gameController)
                .Set("saveSystem", saveSystem)
                .Set("accessibilityCanvas", tab.AddComponent<Canvas>())
                .Set("rectTransformVLayoutContent", SceneParts.Rect("Content", tab.transform))
                .Set("locales", LocaleCodes.Select(code => LocalizationSettings.AvailableLocales.GetLocale(code)).ToArray())
                .Set("lockedLanguageIcon", SceneKit.Make("LockedLanguageIcon", tab.transform, false))
                .Set("languageTMPDropdown", language)
                .Set("languageDropdownLocalizer", language.Add<DropdownLocalizer>())
                .Set("OnLanguageChanged", SceneKit.Asset<VoidEvent>("Events/OnLanguageChanged"))
                .Set("disableVFXSettingToggle", SceneKit.Make<Toggle>("DisableVFX", tab.transform))
                .Set("OnDisableVFXToggle", SceneKit.Asset<BoolEvent>("Events/OnDisableVFXToggle"))
                .Set("screenshakeToggle", SceneKit.Make<Toggle>("ScreenShake", tab.transform))
                .Set("OnScreenShakeToggle", SceneKit.Asset<BoolEvent>("Events/OnScreenShakeToggle"))
                .Set("dataCollectionToggle", SceneKit.Make<Toggle>("DataCollection", tab.transform));
        }
    }
}
