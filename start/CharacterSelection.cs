// The main menu's character selection: a slot per character of the data (the unlocked
// ones chosen by click, a locked one showing why it is locked), the lore panel of the chosen
// character with its Anomaly and Astrea difficulty levels, and Play, which starts a new run.
using System.Collections.Generic;
using Astrea;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// Fills the menu's character selection with one slot per playable character, the lore panel of
    /// the chosen one and the Play, Back and set buttons. The slot and mist prefabs go into the
    /// pool before the screen that uses them gets them.
    /// </summary>
    public static class CharacterSelection
    {
        // Spacing of the slots, in the local units of the planets grid.
        const float SlotSpacing = 200f;

        // Fills the selection that the main menu made: its slots under planets, the lore panel and
        // its Play and Back buttons.
        public static void Build(RectTransform characterSelection, RectTransform planets, RectTransform lorePanel, ZoomableInstance play,
            Button backLore, MainMenuPlatformSpecific mainMenu, params ZoomableInstance[] setButtons)
        {
            // The same PlayerData asset goes to the screen, the lore panel and both difficulty
            // panels.
            PlayerData playerData = SceneKit.Asset<PlayerData>("Player/PlayerData");
            GameController gameController = SceneParts.GameController;

            // The chosen character's preview and planet, brought in from the pool.
            GameObject planetPrefab = EngineHost.CreatePrefab("Planet");
            // A RectTransform makes the prefab a UI object before its pivot child is added.
            planetPrefab.AddComponent<RectTransform>();
            planetPrefab.AddComponent<PlanetCharSelectionScreen>().Set("planetPivotRectTransform", SceneParts.Rect("Pivot", planetPrefab.transform));
            GameObject mistPrefab = EngineHost.CreatePrefab("PlanetMist");
            mistPrefab.AddComponent<RectTransform>();
            mistPrefab.AddComponent<PlanetMist>().Set("mistImage", mistPrefab.AddComponent<Image>());
            // A PoolHandler already in the scene, inactive ones included, is reused. Otherwise one
            // is made. Both prefabs are pooled here, before the screen gets them.
            PoolHandler pool = Object.FindObjectOfType<PoolHandler>(true) ?? SceneKit.Make<PoolHandler>("PoolHandler");
            pool.AddPool(planetPrefab);
            pool.AddPool(mistPrefab);
            // An SFXHandler is made only when none exists, inactive ones included.
            if (Object.FindObjectOfType<SFXHandler>(true) == null) SceneKit.Make<SFXHandler>("SFXHandler");

            RectTransform planetPanel = SceneParts.Rect("PlanetPanel", characterSelection);
            // The planet panel starts at zero alpha, and its FadeCanvasGroup is added on the same
            // object.
            planetPanel.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            RectTransform previewRoot = SceneParts.Rect("Preview", characterSelection);
            // Scaling x and y to zero hides the preview without disabling it. z stays 1.
            previewRoot.localScale = new Vector3(0f, 0f, 1f);
            CharacterSelectionScreen screen = characterSelection.gameObject.AddComponent<CharacterSelectionScreen>()
                .Set("playerData", playerData)
                .Set("previewSpineSkeleton", SceneKit.Make<SkeletonAnimation>("Skeleton", previewRoot))
                .Set("previewSpineRoot", previewRoot)
                .Set("planetPanelFadeCanvasGroup", planetPanel.gameObject.AddComponent<FadeCanvasGroup>())
                .Set("planetCharSelectionScreenPrefab", planetPrefab)
                .Set("planetCharSelectionScreenHolder", SceneParts.Rect("PlanetHolder", planetPanel))
                .Set("planetMistPrefab", mistPrefab)
                .Set("planetMistHolder", SceneParts.Rect("MistHolder", planetPanel))
                .Set("planetFadeOutDuration", 0.3f)
                .Set("planetMovementDuration", 0.5f)
                .Set("mistFadeOutDuration", 0.3f)
                .Set("OnInitializeCharacterLorePanel", SceneKit.Asset<GalreNia.Events.VoidEvent>("Events/OnInitializeCharacterLorePanel"))
                .Set("OnCharSelectFXSequencerPlay", SceneKit.Asset<GalreNia.Events.VoidEvent>("Events/OnCharSelectFXSequencerPlay"));

            // The lore panel's opening animation, played by each slot's button.
            DG.Tweening.DOTweenAnimation lorePanelOpening = lorePanel.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>();
            lorePanelOpening.duration = 0.3f;
            lorePanelOpening.onComplete.AddListener(mainMenu.OnOpeningLorePanelAnimationEnded);

            // A slot per playable character: the button of an unlocked one opens its lore panel,
            // a locked one shows why it is locked.
            List<CharacterAvatarSlot> slots = new List<CharacterAvatarSlot>();
            // slots.Count is read before each Add, so the indexes of the characters that get a
            // slot run 0, 1, 2… with no gaps from skipped ones.
            foreach (Character character in SceneKit.Asset<CharactersList>("Characters/CharactersList").charactersList)
            {
                // A character whose CharacterEnum tests true gets no slot.
                if (character.CharacterEnum) continue;
                slots.Add(Slot(character, planets, slots.Count, lorePanel, lorePanelOpening));
            }
            // Set only after the loop, with the slots in the list's order.
            screen.Set("characterAvatarSlots", slots.ToArray());

            CharacterLorePanel(lorePanel, characterSelection, play, playerData, gameController);
            // Play starts a new game through the shared GameController.
            play.GetComponent<Button>().onClick.AddListener(gameController.NewGame);
            backLore.onClick.AddListener(screen.BackButtonLoreToMainPressed);

            // The set buttons stay off until a first run is played.
            Character cellarius = SceneKit.Asset<Character>("Characters/Cellarius");
            // Every set button gets the Cellarius asset to check against. ModSets receives
            // setButtons[1], so at least two set buttons must be passed.
            foreach (ZoomableInstance setButton in setButtons) setButton.Add<DisableButtonIfFirstTimePlayer>().Set("cellariusCharacter", cellarius);
            ModSets.Build(characterSelection, mainMenu, setButtons[1]);
        }

        // The slots fill a grid two wide, row by row, as MainMenuPlatformSpecific's joystick
        // navigation expects (each edge column holds two slots).
        static CharacterAvatarSlot Slot(Character character, Transform planets, int index, RectTransform lorePanel, DG.Tweening.DOTweenAnimation lorePanelOpening)
        {
            RectTransform slot = SceneParts.Rect(character.name + "Slot", planets);
            // A two-wide grid. Integer division gives the row: index 0 sits at (0, 0), 1 at (200,
            // 0), 2 at (0, −200) and 5 at (200, −400).
            slot.localPosition = new Vector3(index % 2 * SlotSpacing, -(index / 2) * SlotSpacing, 0f);

            // The unlocked button's label key is the character's name plus "_N".
            MouseOverButtons unlocked = SceneParts.Zoomable<MouseOverButtons>(character.name, slot, character.name + "_N");
            ChooseCharacterButton chooseCharacterButton = unlocked.Add<ChooseCharacterButton>();
            // Listeners run in the order added: the lore panel is activated, the character is
            // chosen, then the panel's opening tween restarts.
            unlocked.GetComponent<Button>().onClick.AddListener(() => lorePanel.gameObject.SetActive(true));
            unlocked.GetComponent<Button>().onClick.AddListener(chooseCharacterButton.ChooseCharacterButtonPressed);
            unlocked.GetComponent<Button>().onClick.AddListener(lorePanelOpening.DORestart);

            // The locked variant uses the same label key plus a description asset named after the
            // character. Its reason label reads the name plus "Locked_D".
            MouseOverButtons locked = SceneParts.Zoomable<MouseOverButtons>(character.name + "Locked", slot, character.name + "_N")
                .Set("buttonDescriptionData", SceneKit.Asset<ButtonDescriptionData>("UI/" + character.name + "LockedButtonDescription"));
            SceneParts.Label("LockedReason", locked.transform, character.name + "Locked_D");

            // The slot holds both the locked and unlocked objects for its character, along with
            // the choose button.
            return slot.gameObject.AddComponent<CharacterAvatarSlot>()
                .Set("character", character)
                .Set("lockedCharacterGameObject", locked.gameObject)
                .Set("unlockedCharacterGameObject", unlocked.gameObject)
                .Set("chooseCharacterButton", chooseCharacterButton);
        }

        // The chosen character's name, title, complexity, level, lore and difficulty levels.
        static void CharacterLorePanel(RectTransform lorePanel, RectTransform characterSelection, ZoomableInstance play, PlayerData playerData, GameController gameController)
        {
            RectTransform icon = SceneParts.Rect("CharacterIcon", lorePanel);
            // The glow and textured-shader images are made inactive. The flag marks this icon as
            // the selection screen's.
            CharacterIconPanel characterIconPanel = icon.gameObject.AddComponent<CharacterIconPanel>()
                .Set("playerData", playerData)
                .Set("characterIcon", icon.gameObject.AddComponent<Image>())
                .Set("characterIconGlow", SceneKit.Make<Image>("Glow", icon, false))
                .Set("characterIconTexturedShader", SceneKit.Make<Image>("TexturedShader", icon, false))
                .Set("characterSelectionScreen", true);

            RectTransform nameAndTitle = SceneParts.Rect("NameAndTitle", lorePanel);
            RectTransform complexity = SceneParts.Rect("Complexity", lorePanel);
            // Three stars; the panel dims the disabled ones to alpha 0.3.
            Image[] stars = { SceneKit.Make<Image>("Star1", complexity), SceneKit.Make<Image>("Star2", complexity), SceneKit.Make<Image>("Star3", complexity) };

            RectTransform gauge = SceneParts.Rect("CharacterLevel", lorePanel);
            CharacterXPGaugePanel xpGauge = gauge.gameObject.AddComponent<CharacterXPGaugePanel>()
                .Set("levelText", SceneKit.Make<TextMeshProUGUI>("Level", gauge))
                .Set("xpText", SceneKit.Make<TextMeshProUGUI>("XP", gauge))
                .Set("gaugeFillImage", SceneKit.Make<Image>("Fill", gauge))
                .Set("gaugeTransform", gauge);

            RectTransform frame = SceneParts.Rect("LevelAndLore", lorePanel);
            RectTransform lore = SceneParts.Rect("Lore", frame);

            // One TintWordHandler serves both difficulty panels.
            TintWordHandler tintWordHandler = lorePanel.gameObject.AddComponent<TintWordHandler>();
            // The name also picks the asset, for example "DifficultyLevels/AnomalyLevel", and
            // prefixes the button names.
            DifficultyLevelPanel anomaly = DifficultyPanel("AnomalyLevel", lorePanel, playerData, tintWordHandler);
            DifficultyLevelPanel astrea = DifficultyPanel("AstreaLevel", lorePanel, playerData, tintWordHandler);

            // The play button's text is added on the Play zoomable itself, so the lore panel can
            // set it.
            CharacterLorePanel characterLorePanel = lorePanel.gameObject.AddComponent<CharacterLorePanel>()
                .Set("playerData", playerData)
                .Set("gameController", gameController)
                .Set("characterIconPanel", characterIconPanel)
                .Set("nameAndTitlePanel", nameAndTitle)
                .Set("nameText", SceneKit.Make<TextMeshProUGUI>("Name", nameAndTitle))
                .Set("titleText", SceneKit.Make<TextMeshProUGUI>("Title", nameAndTitle))
                .Set("complexityPanel", complexity)
                .Set("complexityStars", stars)
                .Set("complexityDisabledStarsAlpha", 0.3f)
                .Set("characterXPGaugePanel", xpGauge)
                .Set("levelAndLoreFrame", frame)
                .Set("loreTopicsAndDescriptionPanel", lore)
                .Set("professionText", SceneKit.Make<TextMeshProUGUI>("Profession", lore))
                .Set("astrariumText", SceneKit.Make<TextMeshProUGUI>("Astrarium", lore))
                .Set("planetText", SceneKit.Make<TextMeshProUGUI>("Planet", lore))
                .Set("descriptionText", SceneKit.Make<TextMeshProUGUI>("Description", lore))
                .Set("anomalyDifficultyLevelPanel", anomaly)
                .Set("astreaDifficultyLevelPanel", astrea)
                .Set("playButtonText", play.Add<TextMeshProUGUI>());
            // On the selection itself, which is active while a character is chosen.
            SceneParts.OnVoid(characterSelection.gameObject, "Events/OnInitializeCharacterLorePanel", characterLorePanel.OnInitializeCharacterLorePanel);
        }

        // A difficulty track: its level, description and the buttons stepping through the levels
        // the character has unlocked; a lock while the track is still locked.
        static DifficultyLevelPanel DifficultyPanel(string name, Transform lorePanel, PlayerData playerData, TintWordHandler tintWordHandler)
        {
            // With name "AstreaLevel", the buttons are AstreaLevelPrevious and AstreaLevelNext,
            // and the asset is "DifficultyLevels/AstreaLevel".
            RectTransform root = SceneParts.Rect(name, lorePanel);
            TextMeshProUGUI title = SceneKit.Make<TextMeshProUGUI>("Title", root);
            // The lock image is made inactive.
            GameObject locked = SceneKit.Make("Locked", root, false);
            RectTransform level = SceneParts.Rect("Selected", root);
            // The panel is added before its buttons because their callbacks are its methods.
            DifficultyLevelPanel panel = root.gameObject.AddComponent<DifficultyLevelPanel>();
            GameObject previous = SceneParts.MakeButton(name + "Previous", level, null, panel.PreviousDifficultyLevelButtonPressed).gameObject;
            GameObject next = SceneParts.MakeButton(name + "Next", level, null, panel.NextDifficultyLevelButtonPressed).gameObject;
            // Hiding the Selected rect hides the level image, description, level text and both
            // buttons together, since they are all its children.
            return panel
                .Set("difficultyLevel", SceneKit.Asset<DifficultyLevel>("DifficultyLevels/" + name))
                .Set("difficultyLevelTitleText", title)
                .Set("objectsToHideIfHidden", new[] { level.gameObject })
                .Set("lockedImage", locked)
                .Set("difficultyLevelDescriptionText", SceneKit.Make<TextMeshProUGUI>("Description", level))
                .Set("difficultyLevelLevelText", SceneKit.Make<TextMeshProUGUI>("Level", level))
                .Set("previousDifficultyLevelButton", previous)
                .Set("nextDifficultyLevelButton", next)
                .Set("difficultyLevelImage", level.gameObject.AddComponent<Image>())
                .Set("playerData", playerData)
                .Set("saveSystem", SceneParts.SaveSystem)
                .Set("tintWordHandler", tintWordHandler);
        }
    }
}
