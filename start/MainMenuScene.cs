// The main menu (build index 2): the title, then New Game, Continue (when a run can be resumed),
// Settings, Patch Notes, Statistics, Compendium, Credits and Quit. Each panel the items open has a
// "Back" button; their contents belong to the jobs that need them.
using Astrea;
using GalreNia;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    public static class MainMenuScene
    {
        // Spacing of the menu items, in the local units MainMenuPlatformSpecific navigates by.
        const float ItemSpacing = 60f;

        /// <summary>
        /// Build runs in a fixed order. Scene systems come first, then the panels and the character
        /// selection, then the menu items that open them. The events follow, then the mods and the
        /// debug menu, and SceneKit.Wire() runs last, once every object exists.
        /// </summary>
        public static void Build()
        {
            // The GameController is read once: the Continue item and the ContinueSetup event below
            // both call into it.
            GameController gameController = SceneParts.GameController;

            SceneParts.MakeSceneSystems();

            RectTransform root = SceneParts.Rect("MainMenu");
            // MainMenuPlatformSpecific receives all its references in one Set chain near the end,
            // after every item, panel and button it names has been built.
            MainMenuPlatformSpecific mainMenu = root.gameObject.AddComponent<MainMenuPlatformSpecific>();

            // The title screen: clicking it shows the menu items.
            RectTransform titleLogo = SceneParts.Rect("TitleLogo", root);
            // TitleLogoTarget starts inactive and serves only as StartButton's tweenToPosition.
            RectTransform titleLogoTarget = SceneParts.Rect("TitleLogoTarget", root, false);
            TextMeshProUGUI pressStart = SceneParts.Label("PressStart", root, "MainMenu_PressStart");
            Button title = SceneParts.MakeButton("Title", root, null);
            // StartButton sits on the Title button itself, and a click on that button calls its
            // ShowLabels.
            StartButton startButton = title.Add<StartButton>();
            title.onClick.AddListener(startButton.ShowLabels);

            // The menu items share a parent with the cursor; their labels fade in with the group.
            RectTransform menu = SceneParts.Rect("Menu", root);
            // With alpha 0 and both interactable and blocksRaycasts off, the items can be neither
            // seen nor clicked until the group is changed. The cursor holds this group as
            // itemLabelsCanvasGroup.
            CanvasGroup itemLabels = menu.gameObject.AddComponent<CanvasGroup>();
            itemLabels.alpha = 0f;
            itemLabels.interactable = false;
            itemLabels.blocksRaycasts = false;
            TitleMenuCursor cursor = SceneParts.Rect("TitleMenuCursor", menu).gameObject.AddComponent<TitleMenuCursor>()
                .Set("itemLabelsCanvasGroup", itemLabels);
            startButton
                .Set("cursor", cursor)
                .Set("titleLogoImage", titleLogo)
                .Set("pressStartText", pressStart)
                .Set("tweenToPosition", titleLogoTarget);

            // Each panel is made before the item whose Open targets it. Its Back hides it and then
            // calls the matching main-menu method passed here.
            GameObject settingsPanel = Panel("SettingsPanel", root, mainMenu.OnExitSettingsButtonPressed);
            GameObject patchNotesPanel = Panel("PatchNotesPanel", root, mainMenu.OnExitPatchNotes);
            GameObject statisticsPanel = Panel("StatisticsPanel", root, mainMenu.OnCloseGameStats);
            // The Statistics item below reads BackButtonWithToggleBasedOnInputGameStats from this
            // panel with GetComponent, so StatisticsScreen.Build runs before that item is made.
            StatisticsScreen.Build(statisticsPanel);
            GameObject compendiumPanel = Panel("CompendiumPanel", root, mainMenu.OnCompendiumBackButtonPressed);
            compendiumPanel.AddComponent<CanvasGroup>();
            GameObject creditsPanel = Panel("CreditsPanel", root, mainMenu.OnCreditsBackButtonPressed);

            // The character selection New Game opens; its slots and lore panel are filled by the
            // character selection itself.
            RectTransform characterSelection = SceneParts.Rect("CharacterSelection", root, false);
            RectTransform planets = SceneParts.Rect("Planets", characterSelection);
            RectTransform lorePanel = SceneParts.Rect("CharacterLorePanel", characterSelection, false);
            // Play gets no label key (null), unlike the two Back buttons below, which use
            // "MainMenu_Back".
            ZoomableInstance play = SceneParts.Zoomable<ZoomableInstance>("Play", lorePanel, null);
            ZoomableInstance virtues = SetButton("Virtues", lorePanel);
            ZoomableInstance starterDiceSets = SetButton("StarterDiceSets", lorePanel);
            ZoomableInstance blessingsSets = SetButton("BlessingsSets", lorePanel);
            ZoomableInstance sentinelsSets = SetButton("SentinelsSets", lorePanel);
            // BackLore only hides the lore panel. The selection's Back hides the whole selection
            // and then calls OnClosingCharacterSelectScreenAnimationEnded directly.
            Button backLore = SceneParts.MakeButton("BackLore", lorePanel, "MainMenu_Back", () => lorePanel.gameObject.SetActive(false));
            Button backCharacterSelection = SceneParts.MakeButton("Back", characterSelection, "MainMenu_Back",
                () => characterSelection.gameObject.SetActive(false), mainMenu.OnClosingCharacterSelectScreenAnimationEnded);
            // CharacterSelection.Build receives every piece built above, so all of them must exist
            // before this call.
            CharacterSelection.Build(characterSelection, planets, lorePanel, play, backLore, mainMenu, virtues, starterDiceSets, blessingsSets, sentinelsSets);
            // The blocker starts inactive. Its MouseInputBlockerCanvasCharacterSelection component
            // is added in the main menu's Set chain below.
            GameObject mouseInputBlocker = SceneKit.Make("MouseInputBlocker", root, false);

            // The row argument sets each item's height through Item: New Game at row 0 sits at y =
            // 0, Compendium at row 5 at y = -300.
            GameObject newGame = Item("NewGame", menu, cursor, 0, "MainMenu_NewGame",
                () => characterSelection.gameObject.SetActive(true), mainMenu.OnOpeningCharacterSelectScreenAnimationEnded);
            GameObject continueGame = Item("Continue", menu, cursor, 1, "MainMenu_Continue", gameController.ContinueGame);
            // Continue starts hidden, and only the OnTurnContinueGameButtonOn event below
            // activates it.
            continueGame.SetActive(false);
            GameObject settings = Item("Settings", menu, cursor, 2, "MainMenu_Settings", Open(settingsPanel), mainMenu.OnEnterSettingsButtonPressed);
            // SettingsScreen.Build adds its own listeners to the Settings item's Button, after
            // Open(settingsPanel) and OnEnterSettingsButtonPressed.
            SettingsScreen.Build(settingsPanel, settings.GetComponent<Button>());
            GameObject patchNotes = Item("PatchNotes", menu, cursor, 3, "MainMenu_PatchNotes", Open(patchNotesPanel), mainMenu.OnEnterPatchNotes);
            // Statistics has three click listeners, run in order: open the panel, tell the main
            // menu, then tell the panel's BackButtonWithToggleBasedOnInputGameStats.
            GameObject statistics = Item("Statistics", menu, cursor, 4, "MainMenu_Statistics", Open(statisticsPanel), mainMenu.OnGameStatsButtonPressed,
                statisticsPanel.GetComponent<BackButtonWithToggleBasedOnInputGameStats>().OnGameStatsButtonPressed);
            GameObject compendium = Item("Compendium", menu, cursor, 5, "MainMenu_Compendium", Open(compendiumPanel), mainMenu.OnCompendiumButtonPressed);
            CompendiumScreen.Build(compendiumPanel, compendium);
            GameObject quit = Item("Quit", menu, cursor, 6, "MainMenu_Quit", Application.Quit);
            // Credits sits beside the list, outside the gamepad's title navigation.
            GameObject credits = Item("Credits", menu, cursor, 6, "MainMenu_Credits", Open(creditsPanel), mainMenu.OnInitializeCredits);
            // Item first places Credits at row 6, and this line then moves it. x = 4 × 60 = 240
            // and y = -6 × 60 = -360, which puts it level with Quit and to its right.
            credits.transform.localPosition = new Vector3(4 * ItemSpacing, -6 * ItemSpacing, 0f);

            // The logos along the bottom: links.
            MouseOverButtons studioLogo = Logo("StudioLogo", root);
            MouseOverButtons socialMedia = Logo("SocialMedia", root);

            // Every Set names a field of MainMenuPlatformSpecific and returns the component, which
            // lets the calls chain. difficultyLevelZoomableInstances gets an empty array rather
            // than being left unset.
            mainMenu
                .Set("TitleButton", title)
                .Set("studioLogos", new[] { studioLogo })
                .Set("socialMedias", new[] { socialMedia })
                .Set("normalColor", Color.white)
                .Set("highlightColor", new Color(1f, 0.92f, 0.016f, 1f))
                .Set("timeDurationTween", 0.2f)
                .Set("SettingsPanel", settingsPanel)
                .Set("GameStatsPanel", statisticsPanel)
                .Set("CompendiumPanel", compendiumPanel)
                .Set("NewGameMenuItem", newGame)
                .Set("ContinueMenuItem", continueGame)
                .Set("SettingsMenuItem", settings)
                .Set("PatchNotesMenuItem", patchNotes)
                .Set("QuitMenuItem", quit)
                .Set("StatisticsMenuItem", statistics)
                .Set("CompendiumMenuItem", compendium)
                .Set("TitleMenuCursor", cursor.gameObject)
                .Set("Planets", planets.gameObject)
                .Set("backButtonCharMain", backCharacterSelection)
                .Set("backButtonLoreMain", backLore)
                .Set("CharacterLorePanel", lorePanel.gameObject)
                .Set("CharacterLorePanelPlayButton", play.gameObject)
                .Set("difficultyLevelZoomableInstances", new ZoomableInstance[0])
                .Set("virtuesButtonZoomableInstance", virtues)
                .Set("starterDiceSetsButtonZoomableInstance", starterDiceSets)
                .Set("blessingsSetsButtonZoomableInstance", blessingsSets)
                .Set("sentinelsSetsButtonZoomableInstance", sentinelsSets)
                .Set("mouseInputBlockerCanvasCharacterSelection", mouseInputBlocker.AddComponent<MouseInputBlockerCanvasCharacterSelection>());

            // The lambda is listed before OnTurnContinueGameButtonOn, so Continue is activated
            // before the main menu handles the event.
            SceneParts.OnVoid(root.gameObject, "Events/OnTurnContinueGameButtonOn", () => continueGame.SetActive(true), mainMenu.OnTurnContinueGameButtonOn);
            SceneParts.OnBool(root.gameObject, "Events/OnInputChangedToMouseToggleObjects", mainMenu.OnInputChangedToMouseToggleObjects);
            SceneParts.OnVoid(root.gameObject, "Events/OnEscapePress", mainMenu.OnEscapePress);

            // Continue is offered once the scene has started, when a run can be resumed.
            UnityEventInstance continueSetup = SceneKit.Make<UnityEventInstance>("ContinueSetup").Set("invokeOnStart", true);
            ((UnityEvent)SceneKit.Get(continueSetup, "Event")).AddListener(gameController.SetupContinueButton);

            // The mods and the debug menu add their objects before SceneKit.Wire(), so the wiring
            // reaches them too.
            Mods.Build(root);
            DebugMenu.Build();
            SceneKit.Wire();
        }

        /// <summary>
        /// Item makes a Zoomable labelled by key, with the onClick listeners in the given order,
        /// and gives it the shared cursor. Its y is -row × ItemSpacing; for example, row 2 gives
        /// -120.
        /// </summary>
        static GameObject Item(string name, Transform menu, TitleMenuCursor cursor, int row, string key, params UnityAction[] onClick)
        {
            TitleMenuItem item = SceneParts.Zoomable<TitleMenuItem>(name, menu, key, onClick).Set("cursor", cursor);
            item.transform.localPosition = new Vector3(0f, -row * ItemSpacing, 0f);
            return item.gameObject;
        }

        // A panel an item opens, hidden, with its "Back" button.
        static GameObject Panel(string name, Transform parent, UnityAction onBack)
        {
            GameObject panel = SceneParts.Rect(name, parent, false).gameObject;
            // Back first hides the panel, then calls onBack.
            SceneParts.MakeButton("Back", panel.transform, "MainMenu_Back", () => panel.SetActive(false), onBack);
            return panel;
        }

        // A panel opens as its view would: active, and its own Canvas (if it has one) drawn again.
        static UnityAction Open(GameObject panel) => () =>
        {
            panel.SetActive(true);
            Canvas canvas = panel.GetComponent<Canvas>();
            // A panel without a Canvas is only activated.
            if (canvas != null) canvas.enabled = true;
        };

        // A set-selection button of the lore panel, hidden until the character has sets.
        static ZoomableInstance SetButton(string name, Transform lorePanel)
        {
            // No label key is passed (null), so the button has no localized text from this call.
            ZoomableInstance button = SceneParts.Zoomable<ZoomableInstance>(name, lorePanel, null);
            button.gameObject.SetActive(false);
            return button;
        }

        static MouseOverButtons Logo(string name, Transform parent)
        {
            // A logo is a Zoomable with an Image and an OpenUrl added; nothing else about it is
            // set here.
            MouseOverButtons logo = SceneParts.Zoomable<MouseOverButtons>(name, parent, null);
            logo.Add<Image>();
            logo.Add<OpenUrl>();
            return logo;
        }
    }
}
