// The battle scene's pause menu: the HUD's pause button (the one the gamepad's start
// presses), the pause menu (PauseMenuPlatformSpecific) with Resume, Settings, Main Menu and Quit,
// the last two behind their confirmation panels, and the settings screen the menu opens. Pausing
// (InputManager.OptionsButtonPressed) stops time and the battle's input; Resume brings them back.
// Main Menu leaves through GameController.GoToMainMenu, which keeps the saved run to continue.
using Astrea;
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    public static class PausePart
    {
        public static void Build()
        {
            GameController gameController = SceneParts.GameController;
            InputManager inputManager = Object.FindObjectOfType<InputManager>();
            ZoomableInstanceReference settingsButtonReference = SceneKit.Asset<ZoomableInstanceReference>("Variables/SettingsButtonZoomableInstanceReference");

            RectTransform root = SceneParts.Rect("PauseMenuCanvas");
            PauseMenuPlatformSpecific pauseMenu = root.gameObject.AddComponent<PauseMenuPlatformSpecific>();
            RectTransform menu = SceneParts.Rect("PauseMenu", root, false);
            GameObject settingsPanel = SceneParts.Rect("SettingsPanel", root, false).gameObject;
            GameObject mainMenuPanel = SceneParts.Rect("MainMenuPanel", root, false).gameObject;
            GameObject quitPanel = SceneParts.Rect("QuitPanel", root, false).gameObject;

            // The pause button of the HUD; it registers itself as the settings button.
            RectTransform hud = SceneParts.Rect("PauseHUD", root, false);
            MouseOverButtons pause = SceneParts.Zoomable<MouseOverButtons>("Pause", hud, null,
                inputManager.OptionsButtonPressed, () => menu.gameObject.SetActive(true), pauseMenu.OnOptionsButtonPressed);
            pause.Add<AssignZoomableInstance>().Set("zoomableInstanceReference", settingsButtonReference);
            hud.gameObject.SetActive(true);

            ZoomableInstance resume = Item("Resume", menu, "Pause_Resume",
                inputManager.OnResumeButtonPressed, () => menu.gameObject.SetActive(false));
            ZoomableInstance settings = Item("Settings", menu, "Pause_Settings",
                () => menu.gameObject.SetActive(false), () => settingsPanel.SetActive(true), pauseMenu.OnEnterSettingsButtonPressed);
            ZoomableInstance mainMenu = Item("MainMenu", menu, "Pause_MainMenu",
                () => mainMenuPanel.SetActive(true), pauseMenu.OnEnterMainMenPanel);
            ZoomableInstance quit = Item("Quit", menu, "Pause_Quit",
                () => quitPanel.SetActive(true), pauseMenu.OnEnterQuitPanel);

            SceneParts.MakeButton("Back", settingsPanel.transform, "MainMenu_Back",
                () => settingsPanel.SetActive(false), () => menu.gameObject.SetActive(true), pauseMenu.OnExitSettingsButtonPressed);
            SettingsScreen.Build(settingsPanel, settings.GetComponent<Button>());

            Confirm(mainMenuPanel, "Pause_MainMenuQuestion", gameController.GoToMainMenu, pauseMenu.OnExitMainMenuPanel);
            Confirm(quitPanel, "Pause_QuitQuestion", Application.Quit, pauseMenu.OnExitQuitPanel);

            pauseMenu
                .Set("removeOptions", new ZoomableInstance[0])
                .Set("options", new System.Collections.Generic.List<ZoomableInstance> { resume, settings, mainMenu, quit })
                .Set("SettingsButtonZoomableInstanceReference", settingsButtonReference)
                .Set("IsPaused", SceneKit.Asset<BoolReference>("Variables/IsPaused"));
        }

        // An entry of the pause menu: its Button runs the PauseMenuButton, whose own event holds
        // the entry's actions; hovering switches its look.
        static ZoomableInstance Item(string name, Transform menu, string key, params UnityAction[] onClick)
        {
            ZoomableInstance item = SceneParts.Zoomable<ZoomableInstance>(name, menu, key);
            PauseMenuButton pauseMenuButton = item.Add<PauseMenuButton>().Set("buttonText", item.GetComponent<TMP_Text>());
            UnityEvent actions = (UnityEvent)SceneKit.Get(pauseMenuButton, "onClick");
            foreach (UnityAction action in onClick) actions.AddListener(action);
            item.GetComponent<Button>().onClick.AddListener(pauseMenuButton.OnClick);
            EventTrigger trigger = item.Add<EventTrigger>();
            trigger.triggers.Add(Entry(EventTriggerType.PointerEnter, pauseMenuButton.OnPointerEnter));
            trigger.triggers.Add(Entry(EventTriggerType.PointerExit, pauseMenuButton.OnPointerExit));
            return item;
        }

        static EventTrigger.Entry Entry(EventTriggerType type, UnityAction action)
        {
            EventTrigger.Entry entry = new EventTrigger.Entry { eventID = type };
            entry.callback.AddListener(_ => action());
            return entry;
        }

        // A confirmation panel: "Yes" goes on, "No" closes it.
        static void Confirm(GameObject panel, string questionKey, UnityAction onYes, UnityAction onClose)
        {
            SceneParts.Label("Question", panel.transform, questionKey);
            SceneParts.Zoomable<ZoomableInstance>("Yes", panel.transform, "Settings_Yes", onYes);
            SceneParts.Zoomable<ZoomableInstance>("No", panel.transform, "Settings_No", () => panel.SetActive(false), onClose);
        }
    }
}
