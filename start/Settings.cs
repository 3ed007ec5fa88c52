// The settings screen, built into a panel that has a "Back" button (the main menu's
// "SettingsPanel", the pause menu's): the SettingsPanel with its five tabs (audio, graphics,
// gameplay, controls, accessibility), Apply and Revert, and the erase-save panel behind its
// confirmation. The keyboard/gamepad navigation of the screen (SettingsMenuPlatformSpecific) and
// Escape (BackButtonWithToggleBasedOnInputSettings) are wired as the scene wires them. The saved
// settings are loaded into the tabs once the scene has started (SettingsPanel.Initialize).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Astrea;
using GalreNia;
using GalreNia.Events;
using Rewired;
using Rewired.UI.ControlMapper;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using AudioSettings = Astrea.AudioSettings;
using GraphicsSettings = Astrea.GraphicsSettings;
using Object = UnityEngine.Object;

namespace Start
{
    public static class SettingsScreen
    {
        // The locale codes and the language entries in the order of LanguagesIndexes.
        static readonly string[] LocaleCodes = { "en", "pt-BR", "zh-Hans", "zh-Hant", "fr", "de", "ja", "ko", "ru", "es" };
        static readonly string[] Languages = { "English", "PortugueseBR", "ChineseSimplified", "ChineseTraditional", "French", "German", "Japanese", "Korean", "Russian", "Spanish" };

        // A tab of the screen: its button, its rows in navigation order, and whether the control
        // mapper's own joystick input takes over below the tab row.
        class Tab
        {
            public Button button;
            /// <summary>
            /// Filled by Row and MakeDropdown as each tab is built, so the list order is the order
            /// rows were created.
            /// </summary>
            public List<GameObject> options = new List<GameObject>();
            /// <summary>
            /// Set only for the Controls tab.
            /// </summary>
            public bool controlMapperTab;
        }

        // Builds the screen into panel; open is the button that opens the panel.
        public static SettingsPanel Build(GameObject panel, Button open)
        {
            SaveSystem saveSystem = SceneParts.SaveSystem;
            Transform root = panel.transform;
            Button back = root.Find("Back").GetComponent<Button>();

            // The data-collection toggle and the erase reach the scene's analytics manager.
            if (Object.FindObjectOfType<AnalyticsManager>() == null)
            {
                SceneKit.Make<AnalyticsManager>("AnalyticsManager")
                    .Set("playerData", SceneKit.Asset<PlayerData>("Player/PlayerData"))
                    .Set("saveSystem", saveSystem);
            }

            SettingsMenuPlatformSpecific navigation = panel.AddComponent<SettingsMenuPlatformSpecific>();
            // The gamepad driver of an open dropdown, idle until a dropdown is selected.
            DropdownJoystickInput dropdownInput = panel.AddComponent<DropdownJoystickInput>();
            dropdownInput.enabled = false;
            // The scene must already contain an InputManager, which receives the dropdown driver.
            Object.FindObjectOfType<InputManager>().Set("dropdownJoystickInput", dropdownInput);
            BackButtonWithToggleBasedOnInputSettings escape = panel.AddComponent<BackButtonWithToggleBasedOnInputSettings>().Set("backButton", back);

            RectTransform tabRow = SceneParts.Rect("Tabs", root);
            // Only the Controls tab is marked controlMapperTab.
            Tab audioTab = new Tab(), graphicsTab = new Tab(), gameplayTab = new Tab(), controlsTab = new Tab { controlMapperTab = true }, accessibilityTab = new Tab();
            // Each builder appends its rows to its tab's options list as it creates them, so
            // creation order becomes navigation order.
            AudioSettings audio = Audio(root, saveSystem, audioTab.options);
            GraphicsSettings graphics = Graphics(root, saveSystem, graphicsTab.options);
            CanvasGameplay gameplay = Gameplay(root, saveSystem, gameplayTab.options);
            CanvasControls controls = Controls(root, saveSystem, controlsTab.options);
            CanvasAccessibility accessibility = Accessibility(root, saveSystem, accessibilityTab.options);

            // Each tab button shows its tab and hides the others.
            audioTab.button = SceneParts.MakeButton("AudioTab", tabRow, "Settings_Audio",
                audio.AudioTabPressed, graphics.OtherTabPressed, gameplay.OtherTabPressed, controls.OtherTabPressed, accessibility.OtherTabPressed);
            graphicsTab.button = SceneParts.MakeButton("GraphicsTab", tabRow, "Settings_Graphics",
                audio.OtherTabPressed, graphics.GraphicsTabPressed, gameplay.OtherTabPressed, controls.OtherTabPressed, accessibility.OtherTabPressed);
            gameplayTab.button = SceneParts.MakeButton("GameplayTab", tabRow, "Settings_Gameplay",
                audio.OtherTabPressed, graphics.OtherTabPressed, gameplay.GameplayTabPressed, controls.OtherTabPressed, accessibility.OtherTabPressed);
            controlsTab.button = SceneParts.MakeButton("ControlsTab", tabRow, "Settings_Controls",
                audio.OtherTabPressed, graphics.OtherTabPressed, gameplay.OtherTabPressed, controls.ControlsTabPressed, accessibility.OtherTabPressed);
            accessibilityTab.button = SceneParts.MakeButton("AccessibilityTab", tabRow, "Settings_Accessibility",
                audio.OtherTabPressed, graphics.OtherTabPressed, gameplay.OtherTabPressed, controls.OtherTabPressed, accessibility.AccessibilityTabPressed);
            // The tab row was made after the existing Back child, and moving it to the first
            // sibling puts it ahead of everything else on the panel.
            tabRow.SetAsFirstSibling();

            // SettingsPanel receives all five tab components, and Apply, Revert and the start-up
            // Initialize below call into it.
            SettingsPanel settingsPanel = panel.AddComponent<SettingsPanel>()
                .Set("audioSettings", audio)
                .Set("graphicsSettings", graphics)
                .Set("canvasGameplay", gameplay)
                .Set("canvasControls", controls)
                .Set("canvasAccessibility", accessibility)
                .Set("saveSystem", saveSystem);

            // The buttons along the bottom, and the erase-save panel the last one opens.
            Button apply = SceneParts.MakeButton("Apply", root, "Settings_Apply", settingsPanel.ApplyButtonPressed);
            Button revert = SceneParts.MakeButton("Revert", root, "Settings_Revert", settingsPanel.RevertButtonPressed);
            // EraseSave gets no listener here; its three are added once the erase panel exists.
            Button eraseSave = SceneParts.MakeButton("EraseSave", root, "Settings_EraseSave");
            EraseSavePanel erasePanel = ErasePanel(root, saveSystem, escape);
            // Three listeners run in order: the erase panel is activated, then its
            // OnErasePanelEnter runs, then escape's.
            eraseSave.onClick.AddListener(() => erasePanel.gameObject.SetActive(true));
            eraseSave.onClick.AddListener(erasePanel.OnErasePanelEnter);
            eraseSave.onClick.AddListener(escape.OnErasePanelEnter);
            // Back is moved after Apply, Revert, EraseSave and the erase panel, so it is the last
            // sibling.
            back.transform.SetAsLastSibling();

            // The tabs list follows the tab-button order, and bottomButtons lists Apply, Revert,
            // EraseSave and Back in that order.
            navigation
                .Set("tabs", TabList(audioTab, graphicsTab, gameplayTab, controlsTab, accessibilityTab))
                .Set("bottomButtons", new List<GameObject> { apply.gameObject, revert.gameObject, eraseSave.gameObject, back.gameObject })
                .Set("backButton", back)
                .Set("controlMapperManager", controls.ControlMapperManager);

            // These listeners come after the ones the opening button already had, such as
            // MainMenuScene's Open and OnEnterSettingsButtonPressed.
            open.onClick.AddListener(navigation.OnEnterSettingsButtonPressed);
            open.onClick.AddListener(escape.OnEnterSettingsButtonPressed);
            // Back already hides the panel through its own listeners; both exit handlers are added
            // after those.
            back.onClick.AddListener(navigation.OnExitSettingsButtonPressed);
            back.onClick.AddListener(escape.OnExitSettingsButtonPressed);
            SceneParts.OnVoid(panel, "Events/OnEscapePress", escape.OnEscapePress);
            SceneParts.OnBool(panel, "Events/OnInputChangedToMouseToggleObjects", navigation.OnInputChangedToMouse);

            // The tabs load the saved settings once the scene has started.
            UnityEventInstance setup = SceneKit.Make<UnityEventInstance>("SettingsSetup").Set("invokeOnStart", true);
            ((UnityEvent)SceneKit.Get(setup, "Event")).AddListener(settingsPanel.Initialize);
            return settingsPanel;
        }

        /// <summary>
        /// The audio tab is the only one built without the false argument, while every other tab is
        /// made hidden.
        /// </summary>
        static AudioSettings Audio(Transform root, SaveSystem saveSystem, List<GameObject> options)
        {
            GameObject tab = SceneParts.Rect("AudioSettings", root).gameObject;
            AudioSettings audio = tab.AddComponent<AudioSettings>()
                .Set("audioCanvas", tab.AddComponent<Canvas>())
                .Set("saveSystem", saveSystem);
            // The field prefix names the component's fields: "master" sets masterSlider,
            // masterText and masterToggle.
            Volume(audio, "master", "Master", "Settings_MasterVolume", audio.SetMasterVolume, audio.ToggleMaster, options);
            Volume(audio, "bgm", "Music", "Settings_MusicVolume", audio.SetBGMVolume, audio.ToggleBgm, options);
            Volume(audio, "sfx", "Sfx", "Settings_SfxVolume", audio.SetSFXVolume, audio.ToggleSfx, options);
            return audio;
        }

        // A volume row: its slider, the percentage and the sound-on toggle.
        static void Volume(AudioSettings audio, string field, string name, string key, UnityAction<float> setVolume, UnityAction<bool> toggleSound, List<GameObject> options)
        {
            Transform row = Row(name, audio.transform, key, options);
            // The slider reports its float value straight to setVolume.
            Slider slider = SceneKit.Make<Slider>(name + "Slider", row);
            slider.onValueChanged.AddListener(setVolume);
            TextMeshProUGUI value = SceneKit.Make<TextMeshProUGUI>(name + "Value", row);
            // The toggle reports its bool straight to toggleSound.
            Toggle sound = MakeToggle(name + "Sound", row);
            sound.onValueChanged.AddListener(toggleSound);
            // A mistyped prefix would name fields the component does not have, so each prefix has
            // to match AudioSettings' field names.
            audio.Set(field + "Slider", slider).Set(field + "Text", value).Set(field + "Toggle", sound);
        }

        static GraphicsSettings Graphics(Transform root, SaveSystem saveSystem, List<GameObject> options)
        {
            GameObject tab = SceneParts.Rect("GraphicsSettings", root, false).gameObject;
            GraphicsSettings graphics = tab.AddComponent<GraphicsSettings>();
            TMP_Dropdown quality = MakeDropdown("Quality", tab.transform, "Settings_Quality", options);
            TMP_Dropdown resolution = MakeDropdown("Resolution", tab.transform, "Settings_Resolution", options);
            resolution.onValueChanged.AddListener(graphics.SetResolution);
            TMP_Dropdown screenMode = MakeDropdown("ScreenMode", tab.transform, "Settings_ScreenMode", options);
            screenMode.onValueChanged.AddListener(graphics.SetScreen);
            TMP_Dropdown fps = MakeDropdown("Fps", tab.transform, "Settings_Fps", options);
            // onValueChanged passes the option's index, not its text, so choosing "120" calls
            // SetFps with 2.
            fps.AddOptions(new List<string> { "30", "60", "120", "144" });
            fps.onValueChanged.AddListener(graphics.SetFps);
            // VSync is a toggle, so its Row is made here and the toggle placed in it.
            Toggle vsync = MakeToggle("VSyncToggle", Row("VSync", tab.transform, "Settings_VSync", options));
            vsync.onValueChanged.AddListener(graphics.SetVSync);
            return graphics
                .Set("dropdownLocalizers", new[]
                {
                    Localizer(quality, "Settings_QualityLow", "Settings_QualityMedium", "Settings_QualityHigh"),
                    Localizer(screenMode, "Settings_ExclusiveFullScreen", "Settings_FullScreenWindow", "Settings_Windowed"),
                })
                .Set("qualityDropdown", quality)
                .Set("resolutionDropdown", resolution)
                .Set("screenDropdown", screenMode)
                .Set("fpsDropdown", fps)
                .Set("vsyncToggle", vsync)
                .Set("graphicsCanvas", tab.AddComponent<Canvas>())
                .Set("saveSystem", saveSystem);
        }

        static CanvasGameplay Gameplay(Transform root, SaveSystem saveSystem, List<GameObject> options)
        {
            GameObject tab = SceneParts.Rect("GameplaySettings", root, false).gameObject;
            // The battle speed dropdown uses the same Localizer as the graphics dropdowns, with
            // Normal, Fast and Faster as indexes 0 to 2.
            TMP_Dropdown battleSpeed = MakeDropdown("BattleSpeed", tab.transform, "Settings_BattleSpeed", options);
            return tab.AddComponent<CanvasGameplay>()
                .Set("saveSystem", saveSystem)
                .Set("gameplayCanvas", tab.AddComponent<Canvas>())
                .Set("battleSpeedTMPDropdown", battleSpeed)
                .Set("battleSpeedDropdownLocalizer", Localizer(battleSpeed, "Settings_BattleSpeedNormal", "Settings_BattleSpeedFast", "Settings_BattleSpeedFaster"))
                .Set("OnBattleSpeedChanged", SceneKit.Asset<IntEvent>("Events/OnBattleSpeedChanged"))
                .Set("noDiceRollingToggle", MakeToggle("NoDiceRollingToggle", Row("NoDiceRolling", tab.transform, "Settings_NoDiceRolling", options)))
                .Set("OnNoDiceRollingToggle", SceneKit.Asset<BoolEvent>("Events/OnNoDiceRollingToggle"))
                .Set("disableRewardAnimationsToggle", MakeToggle("DisableRewardAnimationsToggle", Row("DisableRewardAnimations", tab.transform, "Settings_DisableRewardAnimations", options)))
                .Set("OnDisableRewardAnimationsToggle", SceneKit.Asset<BoolEvent>("Events/OnDisableRewardAnimationsToggle"))
                .Set("runTimerToggle", MakeToggle("RunTimerToggle", Row("RunTimer", tab.transform, "Settings_RunTimer", options)))
                .Set("OnShowRunTimer", SceneKit.Asset<VoidEvent>("Events/OnShowRunTimer"))
                .Set("OnHideRunTimer", SceneKit.Asset<VoidEvent>("Events/OnHideRunTimer"));
        }

        static CanvasControls Controls(Transform root, SaveSystem saveSystem, List<GameObject> options)
        {
            GameObject tab = SceneParts.Rect("ControlsSettings", root, false).gameObject;
            CanvasControls controls = tab.AddComponent<CanvasControls>();
            TMP_Dropdown dropdown = MakeDropdown("Controls", tab.transform, "Settings_Controls", options);
            dropdown.onValueChanged.AddListener(controls.OnValueChanged);
            // dropDownLocalizer gets the dropdown itself, while controlsDropdownHandler gets a
            // DropdownLocalizer with an empty key list. The two lists passed last both begin with
            // the mouse entry.
            return controls
                .Set("saveSystem", saveSystem)
                .Set("lockedControlsIcon", SceneKit.Make("LockedControlsIcon", tab.transform, false))
                .Set("dropDownLocalizer", dropdown)
                .Set("controlsDropdownHandler", dropdown.Add<DropdownLocalizer>().Set("dropdownOptions", new List<LocalizedString>()))
                .Set("controlsCanvas", tab.AddComponent<Canvas>())
                .Set("horizontalButtonsTransform", SceneParts.Rect("ControlsButtons", tab.transform))
                .Set("controlMapperManager", ControlMapper(tab.transform))
                .Set("dropdownJoystickAndKeyboardAndMouse", Strings("Settings_ControlsMouse", "Settings_ControlsKeyboardOrJoystick"))
                .Set("dropdownJoystickAndMouse", Strings("Settings_ControlsMouse", "Settings_ControlsJoystick"));
        }

        // The control mapper: its hidden category buttons (mouse first, then keyboard/joystick),
        // the headers, and the grid of binding fields (the action names, the keyboard column of
        // two fields a row, the joystick column), one row per action: the first keyboard field
        // shows the action's binding in the mouse category, the second in the keyboard one.
        static ControlMapperManager ControlMapper(Transform tab)
        {
            // The ControlMapper component is added first, because ListeningWindow and the
            // manager's Set chain both fetch it with GetComponent.
            GameObject mapper = SceneParts.Rect("ControlMapper", tab).gameObject;
            mapper.AddComponent<ControlMapper>();
            RectTransform categories = SceneParts.Rect("MapCategories", mapper.transform, false);
            // Each category button stores its category id as the enum's integer in intData: mouse
            // first, then keyboard or joystick.
            SceneKit.Make<ButtonInfo>("MouseCategory", categories).intData = (int)ControlMapperManager.CategoryEnum.Mouse;
            SceneKit.Make<ButtonInfo>("KeyboardCategory", categories).intData = (int)ControlMapperManager.CategoryEnum.KeyboardOrJoystick;
            RectTransform headers = SceneParts.Rect("Headers", mapper.transform);
            SceneParts.Label("ActionHeader", headers, "Settings_ActionHeader");
            SceneParts.Label("KeyboardHeader", headers, "Settings_KeyboardHeader");
            SceneParts.Label("JoystickHeader", headers, "Settings_JoystickHeader");
            RectTransform grid = SceneParts.Rect("InputGrid", mapper.transform);
            RectTransform actions = SceneParts.Rect("Actions", grid);
            RectTransform keyboard = SceneParts.Rect("KeyboardColumn", grid);
            RectTransform joystick = SceneParts.Rect("JoystickColumn", grid);
            // The maps come from Rewired player 0, keyboard controller 0 and layout 0, one map per
            // category.
            Player.ControllerHelper.MapHelper maps = ReInput.players.GetPlayer(0).controllers.maps;
            ControllerMap mouseMap = maps.GetMap(ControllerType.Keyboard, 0, (int)ControlMapperManager.CategoryEnum.Mouse, 0);
            ControllerMap keyboardMap = maps.GetMap(ControllerType.Keyboard, 0, (int)ControlMapperManager.CategoryEnum.KeyboardOrJoystick, 0);
            // The four UI actions get one grid row each in this order, and each row has its own
            // child under all three columns.
            foreach (int actionId in new[] { RewiredConsts.Action.UIChoose, RewiredConsts.Action.UICancel, RewiredConsts.Action.UIPauseMenu, RewiredConsts.Action.UISettings })
            {
                string action = ReInput.mapping.GetAction(actionId).name;
                SceneKit.Make<TextMeshProUGUI>(action, actions).text = action;
                RectTransform keyboardRow = SceneParts.Rect(action, keyboard);
                // Both keyboard maps need an element map for every listed action; if one is
                // missing, First throws and the build stops.
                Field(action + "Key1", keyboardRow, mouseMap.GetElementMaps().First(e => e.actionId == actionId).id);
                Field(action + "Key2", keyboardRow, keyboardMap.GetElementMaps().First(e => e.actionId == actionId).id);
                // The joystick field gets -1 instead of an element map id.
                Field(action + "Pad", SceneParts.Rect(action, joystick), -1);
            }
            Scrollbar scrollbar = SceneKit.Make<Scrollbar>("Scrollbar", mapper.transform);
            Button restoreDefaults = SceneParts.MakeButton("RestoreDefaults", mapper.transform, "Settings_RestoreDefaults");
            // The gamepad driver of the grid, which the InputManager hands the input to.
            InputManager inputManager = Object.FindObjectOfType<InputManager>();
            // The grid's gamepad driver is added to the mapper and handed to the InputManager
            // found here.
            inputManager.Set("controlMapperManagerJoystickInput", mapper.AddComponent<ControlMapperManagerJoystickInput>());
            ControlMapperManager manager = mapper.AddComponent<ControlMapperManager>();
            // The listening window is built once the ControlMapper exists, because it is assigned
            // into that component.
            ListeningWindow(mapper.GetComponent<ControlMapper>());
            // Each event first runs the InputManager's handler and then the manager's, for both
            // opening and closing the window.
            SceneParts.OnVoid(mapper, "Events/OnOpenWindowControlMapperManager", inputManager.OnOpenWindowControlMapperManager, manager.OnOpenWindowControlMapperManager);
            SceneParts.OnVoid(mapper, "Events/OnCloseWindowControlMapperManager", inputManager.OnCloseWindowControlMapperManager, manager.OnCloseWindowControlMapperManager);
            return manager
                .Set("controlMapper", mapper.GetComponent<ControlMapper>())
                .Set("mapCategoriesGroupTransform", categories)
                .Set("scrollbar", scrollbar)
                .Set("inputGridInnerGroupControlMapperManagerTransform", grid)
                .Set("headersGroupTransform", headers)
                .Set("restoreDefaultsButtonControlMapperManager", restoreDefaults)
                .Set("joystickGlyphs", SceneKit.Asset<JoystickGlyphs>("Input/JoystickGlyphs"))
                .Set("keyboardGlyphs", SceneKit.Asset<KeyboardGlyphs>("Input/KeyboardGlyphs"));
        }

        // The window a clicked binding field opens while it waits for its key: the prompt, and Cancel
        // (its first button, which the gamepad's cancel clicks too).
        static void ListeningWindow(ControlMapper controlMapper)
        {
            GameObject window = EngineHost.CreatePrefab("ListeningWindow");
            window.AddComponent<RectTransform>();
            // The window prefab starts fully transparent, and its FadeCanvasGroup sits beside this
            // CanvasGroup.
            window.AddComponent<CanvasGroup>().alpha = 0f;
            SceneParts.Label("Prompt", window.transform, "Settings_PressKey");
            RectTransform content = SceneParts.Rect("Content", window.transform);
            // Cancel is the only child made under Content, which makes it the first button there.
            SceneParts.Zoomable<ZoomableInstance>("Cancel", content, "Settings_Cancel");
            window.AddComponent<WindowControlMapperManager>()
                .Set("contentTransform", content)
                .Set("fadeCanvasGroup", window.AddComponent<FadeCanvasGroup>())
                .Set("OnOpenWindowControlMapperManager", SceneKit.Asset<VoidEvent>("Events/OnOpenWindowControlMapperManager"))
                .Set("OnCloseWindowControlMapperManager", SceneKit.Asset<VoidEvent>("Events/OnCloseWindowControlMapperManager"));
            // Set returns the ControlMapper, whose closeWindow is then assigned.
            // WindowControlMapperManager.Destroy runs first and receives Object.Destroy(w) as a
            // callback, so the window object is removed only when that callback is invoked.
            controlMapper.Set("listeningWindowPrefab", window).closeWindow = w => w.GetComponent<WindowControlMapperManager>().Destroy(() => Object.Destroy(w));
        }

        // A binding field of the grid, showing the binding of its action element map (its key's
        // name, which the control mapper writes).
        static void Field(string name, Transform row, int actionElementMapId)
        {
            // A null key gives the field no localized label; the TextMeshProUGUI added next is
            // what the control mapper writes.
            ZoomableInstance field = SceneParts.Zoomable<ZoomableInstance>(name, row, null);
            TextMeshProUGUI label = field.Add<TextMeshProUGUI>();
            // Every component sits on the field's own object, and the Button it is given is the
            // one the Zoomable already has.
            field.Add<InputGridFieldButtonControlMapperManager>()
                .Set("inputFieldInfo", field.Add<InputFieldInfo>().Set("actionElementMapId", actionElementMapId))
                .Set("image", field.Add<Image>())
                .Set("textMeshPro", label)
                .Set("button", field.GetComponent<Button>());
        }

        static CanvasAccessibility Accessibility(Transform root, SaveSystem saveSystem, List<GameObject> options)
        {
            GameObject tab = SceneParts.Rect("AccessibilitySettings", root, false).gameObject;
            CanvasAccessibility accessibility = tab.AddComponent<CanvasAccessibility>();
            Transform languageRow = Row("Language", tab.transform, "Settings_Language", options);
            GameObject languageObject = SceneParts.Rect("LanguageDropdown", languageRow).gameObject;
            // LanguagesDropdownFontAssets is added before the dropdown itself, on the same object.
            languageObject.AddComponent<LanguagesDropdownFontAssets>();
            // LanguagesDropdown goes through the same Hoverable setup as the other dropdowns, and
            // below it is used where a TMP_Dropdown is expected.
            LanguagesDropdown language = Hoverable(languageObject.AddComponent<LanguagesDropdown>());
            language.onValueChanged.AddListener(accessibility.OnValueChanged);
            accessibility
                .Set("gameController", SceneParts.GameController)
                .Set("saveSystem", saveSystem)
                .Set("accessibilityCanvas", tab.AddComponent<Canvas>())
                .Set("rectTransformVLayoutContent", SceneParts.Rect("Content", tab.transform))
                .Set("locales", LocaleCodes.Select(code => LocalizationSettings.AvailableLocales.GetLocale(code)).ToArray())
                .Set("lockedLanguageIcon", SceneKit.Make("LockedLanguageIcon", languageRow, false))
                .Set("languageTMPDropdown", language)
                .Set("languageDropdownLocalizer", Localizer(language, Languages.Select(l => "Language_" + l).ToArray()))
                .Set("OnLanguageChanged", SceneKit.Asset<VoidEvent>("Events/OnLanguageChanged"))
                .Set("screenshakeToggle", MakeToggle("ScreenShakeToggle", Row("ScreenShake", tab.transform, "Settings_ScreenShake", options)))
                .Set("OnScreenShakeToggle", SceneKit.Asset<BoolEvent>("Events/OnScreenShakeToggle"))
                .Set("disableVFXSettingToggle", MakeToggle("DisableVFXToggle", Row("DisableVFX", tab.transform, "Settings_DisableVFX", options)))
                .Set("OnDisableVFXToggle", SceneKit.Asset<BoolEvent>("Events/OnDisableVFXToggle"))
                .Set("dataCollectionToggle", MakeToggle("DataCollectionToggle", Row("DataCollection", tab.transform, "Settings_DataCollection", options)));
            // The intro cutscene button has no Row, so its object is appended to options directly
            // as the last navigation stop, after DataCollection.
            options.Add(SceneParts.MakeButton("IntroCutscene", tab.transform, "Settings_IntroCutscene", accessibility.OnIntroductionCutsceneButtonClick).gameObject);
            return accessibility;
        }

        // The confirmation: "No" (the first option, the safe one) closes it, "Yes" erases the save
        // and the progression and goes back to the main menu.
        static EraseSavePanel ErasePanel(Transform root, SaveSystem saveSystem, BackButtonWithToggleBasedOnInputSettings escape)
        {
            GameObject panel = SceneParts.Rect("EraseSavePanel", root, false).gameObject;
            // The panel starts inactive and fully transparent, and the FadeCanvasGroup added below
            // sits on the same object.
            panel.AddComponent<CanvasGroup>().alpha = 0f;
            EraseSavePanel erasePanel = panel.AddComponent<EraseSavePanel>();
            SceneParts.Label("Question", panel.transform, "Settings_EraseSaveQuestion");
            // No's listeners run in order: the panel's exit, then escape's, and the panel is
            // hidden last.
            ZoomableInstance no = SceneParts.Zoomable<ZoomableInstance>("No", panel.transform, "Settings_No",
                erasePanel.OnErasePanelExit, escape.OnErasePanelExit, () => panel.SetActive(false));
            // Yes has a single listener, OnEraseSaveFile.
            ZoomableInstance yes = SceneParts.Zoomable<ZoomableInstance>("Yes", panel.transform, "Settings_Yes", erasePanel.OnEraseSaveFile);
            // Escape pressed while this panel exists also reaches its OnEscapePress, besides the
            // settings screen's own handler.
            SceneParts.OnVoid(panel, "Events/OnEscapePress", erasePanel.OnEscapePress);
            return erasePanel
                .Set("saveSystem", saveSystem)
                .Set("gameController", SceneParts.GameController)
                .Set("fadeCanvasGroup", panel.AddComponent<FadeCanvasGroup>())
                .Set("options", new[] { no, yes })
                .Set("eraseButtonNo", no.GetComponent<Button>());
        }

        // A labelled row of a tab, one stop of the keyboard/gamepad navigation.
        static Transform Row(string name, Transform tab, string key, List<GameObject> options)
        {
            // The labelled object is itself the row: controls are made as its children, and its
            // object is the navigation stop.
            Transform row = SceneParts.Label(name, tab, key).transform;
            options.Add(row.gameObject);
            return row;
        }

        static TMP_Dropdown MakeDropdown(string name, Transform tab, string key, List<GameObject> options)
        {
            // Row registers the navigation stop before the dropdown is created as the row's child.
            return Hoverable(SceneKit.Make<TMP_Dropdown>(name + "Dropdown", Row(name, tab, key, options)));
        }

        // A toggle; selecting its row with the keyboard or gamepad flips it too.
        static Toggle MakeToggle(string name, Transform row)
        {
            Toggle toggle = Hoverable(SceneKit.Make<Toggle>(name, row));
            // A PointerClick anywhere on the row flips the toggle. Each call adds a new
            // EventTrigger to the row, so every row carries one toggle.
            EventTrigger.Entry click = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
            click.callback.AddListener(_ => toggle.isOn = !toggle.isOn);
            row.gameObject.AddComponent<EventTrigger>().triggers.Add(click);
            return toggle;
        }

        // The hover highlight the keyboard/gamepad navigation gives toggles and dropdowns.
        static T Hoverable<T>(T selectable) where T : Component
        {
            // zoomScale 1.1 makes a highlighted control 10% larger. The duration and curve come
            // from the shared Variables assets.
            selectable.Add<MouseOverButtons>()
                .Set("zoomDurationReference", SceneKit.Asset<GalreNia.Variables.FloatReference>("Variables/ZoomDurationReference"))
                .Set("zoomCurveReference", SceneKit.Asset<GalreNia.Variables.AnimationCurveReference>("Variables/ZoomCurveReference"))
                .Set("zoomScale", 1.1f);
            return selectable;
        }

        static DropdownLocalizer Localizer(TMP_Dropdown dropdown, params string[] keys)
        {
            // Keys are turned into LocalizedStrings in order, so key i labels option i of the
            // dropdown.
            return dropdown.Add<DropdownLocalizer>().Set("dropdownOptions", Strings(keys));
        }

        static List<LocalizedString> Strings(params string[] keys)
        {
            // All keys are looked up in the one table, SceneParts.StringTable.
            return keys.Select(key => new LocalizedString(SceneParts.StringTable, key)).ToList();
        }

        // SettingsMenuPlatformSpecific's list of its private SettingsTab entries.
        static IList TabList(params Tab[] tabs)
        {
            // This depends on SettingsMenuPlatformSpecific having a non-public nested type named
            // SettingsTab. Without one, GetNestedType returns null and the next line throws.
            Type entryType = typeof(SettingsMenuPlatformSpecific).GetNestedType("SettingsTab", BindingFlags.NonPublic);
            // The list is created as a List of that exact entry type, so the component's field can
            // hold it.
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(entryType));
            foreach (Tab tab in tabs)
            {
                // Activator.CreateInstance needs SettingsTab to have a parameterless constructor.
                object entry = Activator.CreateInstance(entryType);
                // The entry's fields are set by name, in the same way as the components' fields:
                // the tab button's object, its rows, and the control-mapper flag.
                entry.Set("tabButton", tab.button.gameObject).Set("options", tab.options).Set("controlMapperTab", tab.controlMapperTab);
                list.Add(entry);
            }
            return list;
        }
    }
}
