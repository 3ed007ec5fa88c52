// The main menu's developer tools: MainMenuDebugHandler keeps them only in a debug build,
// a release build with debug or the event demo, and answers the Ctrl(+Shift)+F-key hotkeys; the
// panels it opens (effects and actions descriptions, SFX mixing) and the run modifiers' toggles.
using Astrea;
using Astrea.RunModifiers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static class DebugMenu
    {
        /// <summary>
        /// Build parents every debug object under root. It hands the MainMenuDebugHandler its
        /// references only at the end, once each panel it points to exists.
        /// </summary>
        public static void Build()
        {
            // Root is the object the handler later receives as gameObjectToDestroyOnDemo, so every
            // panel built below is a child of it.
            RectTransform root = SceneParts.Rect("MainMenuDebug");
            MainMenuDebugHandler handler = root.gameObject.AddComponent<MainMenuDebugHandler>();

            // The in-game console and the Graphy overlay are plug-ins not here: their objects only
            // follow the events.
            GameObject console = SceneKit.Make("InGameDebugConsole", root, false);
            // Both objects start inactive (the false argument). Only the bool events on the next
            // two lines switch them, and each listener passes the event's value straight to
            // SetActive.
            GameObject graphy = SceneKit.Make("Graphy", root, false);
            SceneParts.OnBool(root.gameObject, "Events/OnToggleInGameDebugConsole", console.SetActive);
            SceneParts.OnBool(root.gameObject, "Events/OnToggleGraphy", graphy.SetActive);

            BattlePart.Icons();
            RectTransform effectsPanel = SceneParts.Rect("EffectsAndActionsDescriptionDebug", root, false);
            effectsPanel.gameObject.AddComponent<PoolHandler>();
            effectsPanel.gameObject.AddComponent<EffectsAndActionsDescriptionDebug>()
                .Set("effectsHolder", SceneParts.Rect("Effects", effectsPanel))
                .Set("effectInstancePrefab", BattlePart.EffectInstancePrefab())
                .Set("battleActionsHolder", SceneParts.Rect("BattleActions", effectsPanel))
                .Set("diceFaceInstance2DPrefab", FacePrefab());
            // Close only deactivates the panel, so its holders and prefabs stay built for the next
            // time it is shown.
            SceneParts.MakeButton("Close", effectsPanel, null, () => effectsPanel.gameObject.SetActive(false));

            RectTransform sfxPanel = SceneParts.Rect("SFXMixingDebug", root, false);
            // The button prefab gets a RectTransform before its Button, and a TextMeshProUGUI
            // label as a child. SFXMixingDebug receives it below as playSFXButtonPrefab.
            Button playSFXButton = EngineHost.CreatePrefab("PlaySFXButton").AddComponent<RectTransform>().gameObject.AddComponent<Button>();
            SceneParts.Rect("Label", playSFXButton.transform).gameObject.AddComponent<TextMeshProUGUI>();
            SFXMixingDebug sfxMixing = sfxPanel.gameObject.AddComponent<SFXMixingDebug>()
                .Set("playSFXButtonPrefab", playSFXButton.gameObject)
                .Set("buttonsHolder", SceneParts.Rect("Events", sfxPanel));
            // StopAllSFX calls into the SFXMixingDebug created just above, so that component has
            // to exist before this button is made.
            SceneParts.MakeButton("StopAllSFX", sfxPanel, null, sfxMixing.StopAllSFXButtonPressed);
            SceneParts.MakeButton("Close", sfxPanel, null, () => sfxPanel.gameObject.SetActive(false));

            // The run modifiers' canvas: one toggle a modifier, on for the next run.
            RunModifiersHandler runModifiersHandler = SceneKit.Asset<RunModifiersHandler>("RunModifiers/RunModifiersHandler");
            // One toggle prefab serves every run modifier. The canvas receives it as
            // runModifierDebugTogglePrefab, together with the holder the toggles go into.
            GameObject togglePrefab = EngineHost.CreatePrefab("RunModifierToggle");
            Toggle toggle = togglePrefab.AddComponent<RectTransform>().gameObject.AddComponent<Toggle>();
            RunModifierDebugToggle debugToggle = togglePrefab.AddComponent<RunModifierDebugToggle>()
                .Set("runModifiersHandler", runModifiersHandler)
                .Set("label", SceneParts.Rect("Label", togglePrefab.transform).gameObject.AddComponent<TextMeshProUGUI>())
                .Set("toggle", toggle);
            // The toggle's value changes go to the RunModifierDebugToggle on the same prefab,
            // which holds the shared RunModifiersHandler asset.
            toggle.onValueChanged.AddListener(debugToggle.OnValueChanged);
            RectTransform runModifiersPanel = SceneParts.Rect("RunModifiersDebugCanvas", root, false);
            RunModifiersDebugCanvas runModifiersCanvas = runModifiersPanel.gameObject.AddComponent<RunModifiersDebugCanvas>()
                .Set("runModifiersHandler", runModifiersHandler)
                .Set("runModifierDebugTogglePrefab", togglePrefab)
                .Set("runModifierDebugToggleHolder", SceneParts.Rect("RunModifierToggles", runModifiersPanel));
            // Clear and Close call into the canvas component, while the root's
            // RunModifiersDebugButton only activates the panel.
            SceneParts.MakeButton("ClearRunModifiers", runModifiersPanel, null, runModifiersCanvas.ClearButtonPressed);
            SceneParts.MakeButton("Close", runModifiersPanel, null, runModifiersCanvas.CloseButtonPressed);
            SceneParts.MakeButton("RunModifiersDebugButton", root, null, () => runModifiersPanel.gameObject.SetActive(true));

            handler
                .Set("gameObjectToDestroyOnDemo", root.gameObject)
                .Set("effectsAndActionsDescriptionDebugGameObject", effectsPanel.gameObject)
                .Set("sfxMixingDebugGameObject", sfxPanel.gameObject)
                .Set("runModifiersDebugGameObject", runModifiersPanel.gameObject);
        }

        // The die face of the actions' list, as the dice cards show one.
        static GameObject FacePrefab()
        {
            // The prefab gets its RectTransform first; DiceCards.Face then builds a
            // DiceFaceInstance2D face on it, and the effects panel uses it as
            // diceFaceInstance2DPrefab.
            GameObject prefab = EngineHost.CreatePrefab("DiceFaceInstance2DDebug");
            prefab.AddComponent<RectTransform>();
            DiceCards.Face<DiceFaceInstance2D>(prefab, false);
            return prefab;
        }
    }
}
