// The mod set panels of the character selection: the lore panel's StarterDiceSets
// button opens the starter dice sets of the chosen character (the built-in set, then each mod's
// sets, one row each, pooled); its Back saves the chosen row per character.
using Astrea;
using GalreNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static class ModSets
    {
        /// <summary>
        /// Build makes the panel and a pooled row prefab, then wires the lore panel's
        /// StarterDiceSets button so a click opens the panel.
        /// </summary>
        public static void Build(RectTransform characterSelection, MainMenuPlatformSpecific mainMenu, ZoomableInstance starterDiceSetsButton)
        {
            RectTransform panel = SceneParts.Rect("StarterDiceSetsPanel", characterSelection, false);
            // The panel starts inactive and fully transparent. The FadeCanvasGroup added below
            // sits on the same object as this CanvasGroup.
            panel.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            RectTransform content = SceneParts.Rect("Content", panel);

            // A row: its toggle (clicked to choose the set) and the dice of the set.
            GameObject rowPrefab = EngineHost.CreatePrefab("StarterDiceSet");
            rowPrefab.AddComponent<RectTransform>();
            Toggle toggle = SceneKit.Make<Toggle>("Choose", rowPrefab.transform);
            // A ZoomableInstance goes on the Choose toggle's object.
            toggle.gameObject.AddComponent<ZoomableInstance>();
            GameObject itemPrefab = EngineHost.CreatePrefab("StarterDiceSetItem");
            itemPrefab.AddComponent<RectTransform>();
            ZoomableInstance item = itemPrefab.AddComponent<ZoomableInstance>();
            SceneKit.Make<TextMeshProUGUI>("Label", itemPrefab.transform);
            // Each row holds the shared OnSelectStarterDiceSet event asset, the dice item prefab,
            // and its own Dice holder for the items.
            StarterDiceHorizontalSet row = rowPrefab.AddComponent<StarterDiceHorizontalSet>()
                .Set("toggle", toggle)
                .Set("OnSelectSetEvent", SceneKit.Asset<GalreNia.Events.IntEvent>("Events/OnSelectStarterDiceSet"))
                .Set("diceItemPrefab", item)
                .Set("diceItemsTransform", SceneParts.Rect("Dice", rowPrefab.transform));
            // Changes of the row's toggle go to the StarterDiceHorizontalSet on the same prefab.
            toggle.onValueChanged.AddListener(row.OnValueChangedToggle);
            // A PoolHandler already in the scene is reused, inactive ones included (the true
            // argument); a new one is made only when none is found. The row prefab is then
            // registered with it as a pool.
            PoolHandler pool = Object.FindObjectOfType<PoolHandler>(true) ?? SceneKit.Make<PoolHandler>("PoolHandler");
            pool.AddPool(rowPrefab);

            ChooseStarterDiceSetsPanel chooser = panel.gameObject.AddComponent<ChooseStarterDiceSetsPanel>();
            // Back's listeners run in order: the chooser's hide, then the main menu's, and the
            // panel is deactivated last.
            Button back = SceneParts.MakeButton("BackStarterDiceSets", panel, "MainMenu_Back", chooser.OnHideChooseSetsPanel, mainMenu.OnHideChooseStarterDiceSetsPanel,
                () => panel.gameObject.SetActive(false));
            chooser
                .Set("fadeCanvasGroup", panel.gameObject.AddComponent<FadeCanvasGroup>())
                .Set("horizontalSetPrefab", rowPrefab)
                .Set("contentTransform", content)
                .Set("activeScrollbar", SceneKit.Make<Scrollbar>("Scrollbar", panel))
                .Set("playerData", SceneKit.Asset<PlayerData>("Player/PlayerData"))
                .Set("saveSystem", SceneParts.SaveSystem)
                .Set("backButton", back);
            // The chooser listens to the same event asset each row holds as OnSelectSetEvent.
            SceneParts.OnInt(panel.gameObject, "Events/OnSelectStarterDiceSet", chooser.OnSelectSet);
            SceneParts.OnBool(panel.gameObject, "Events/OnInputChangedToMouseToggleObjects", chooser.OnInputChangedToMouseToggleObjects);

            // The button shows once a dice mod has loaded.
            SceneParts.OnVoid(SceneKit.Make("StarterDiceSetsButtonSetup"), "Events/OnDiceModificationModLoaded", mainMenu.OnEnableStarterDiceSetsButton);
            // The button's three listeners run in order: the panel is activated before the
            // chooser's OnShowChooseSetsPanel, and the main menu is told last.
            starterDiceSetsButton.GetComponent<Button>().onClick.AddListener(() => panel.gameObject.SetActive(true));
            starterDiceSetsButton.GetComponent<Button>().onClick.AddListener(chooser.OnShowChooseSetsPanel);
            starterDiceSetsButton.GetComponent<Button>().onClick.AddListener(mainMenu.OnShowChooseStarterDiceSetsPanel);
        }
    }
}
