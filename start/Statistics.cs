// The main menu's Statistics screen: three tabs in the StatisticsPanel the menu item
// opens: the statistics (CanvasStatistics, one PanelStatistics per character and one overall, each
// a grid of StatisticsInfo rows), the run history (CanvasRunStats with its filters, previous/next
// and the run's path, blessings, sentinels and dice) and the achievements (CanvasAchievements, one
// AchievementsPanelInfo per character and a neutral one, each a list of AchievementInstance rows).
// The three canvases are filled once per main-menu load, as the game fills them.
using System.Collections.Generic;
using System.Linq;
using Astrea;
using GalreNia.Events;
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// Builds the whole Statistics screen in code under a given panel. Every builder below adds its
    /// row and line prefabs to one shared pool, creates a canvas and hands its fields over through
    /// chained Set calls. Build then ties the three canvases together with the tab buttons,
    /// Back/Escape, language refresh and a one-time fill at start.
    /// </summary>
    public static class StatisticsScreen
    {
        /// <summary>
        /// The order matters. The pool exists before the builders register prefabs in it, and the
        /// canvases exist before the tab buttons bind their handlers. The Run child is created by
        /// BuildRunStats before it is looked up by name. The panel must already hold a child named
        /// Back with a Button: Transform.Find returns null otherwise, and the GetComponent call on
        /// it throws.
        /// </summary>
        public static void Build(GameObject panel)
        {
            Transform root = panel.transform;
            // One pool is shared by all three builders. Every AddPool call further down lands in
            // it, along with the 3D die prefab added here.
            PoolHandler pool = DiceCards.ScenePool();
            DiceCards.MakeTooltipSystems(pool);
            pool.AddPool(DiceCards.Dice3DPrefab());

            // The build order fixes the tabs array below: index 0 is statistics, 1 is run history
            // and 2 is achievements. The Show(tabs[n]) calls rely on those indexes.
            CanvasStatistics statistics = BuildStatistics(root, pool);
            CanvasRunStats runStats = BuildRunStats(root, pool);
            CanvasAchievements achievements = BuildAchievements(root, pool, panel);

            // The tabs: each shows its canvas and hides the others.
            GameObject[] tabs = { statistics.gameObject, runStats.gameObject, achievements.gameObject };
            // Returns a closure over the tabs array that activates exactly the given tab and
            // deactivates the other two. For example, Show(tabs[1]) leaves runStats active and the
            // statistics and achievements canvases inactive.
            UnityAction Show(GameObject tab) => () => { foreach (GameObject t in tabs) t.SetActive(t == tab); };
            // Each tab button hands all three canvases a handler. The selected canvas gets its own
            // TabPressed method and the other two get OtherTabPressed, so every canvas learns
            // which tab is now chosen.
            SceneParts.MakeButton("StatisticsTab", root, "Statistics_Tab",
                statistics.StatisticsTabPressed, runStats.OtherTabPressed, achievements.OtherTabPressed, Show(tabs[0]));
            // The run history, shown with a run in it, takes the gamepad's input: the axes walk the
            // run's items, the shoulders go to the previous/next run, and cancel (or leaving the
            // top) closes the screen. Escape closes it with the keyboard or mouse.
            Button back = root.Find("Back").GetComponent<Button>();
            // This finds the Run info panel that BuildRunStats created under the run-history
            // canvas. It is looked up here so the tab handler can test whether a run is currently
            // shown.
            GameObject run = runStats.transform.Find("Run").gameObject;
            // The run-history tab takes one more action after Show. It starts gamepad input only
            // when the Run panel is active.
            SceneParts.MakeButton("RunHistoryTab", root, "RunStats_Tab",
                statistics.OtherTabPressed, runStats.RunStatsTabPressed, achievements.OtherTabPressed, Show(tabs[1]), () =>
                {
                    // Passing back.onClick.Invoke as the close action means a gamepad cancel runs
                    // the same listeners as clicking Back. That includes OnCloseGameStats, which
                    // is added below; it is still reached because Invoke reads the listeners at
                    // call time.
                    if (run.activeSelf) ReferenceSingleton<InputManager>.Instance.InitializeRunstatsJoystickInput(runStats, back.onClick.Invoke);
                });
            // The achievements tab follows the same pattern as the statistics tab, with no extra
            // action.
            SceneParts.MakeButton("AchievementsTab", root, "Achievements_Tab",
                statistics.OtherTabPressed, runStats.OtherTabPressed, achievements.AchievementsTabPressed, Show(tabs[2]));

            // Set returns the component it was called on, which is why the result can be kept as
            // the escape handler. The Back button goes into its backButton field.
            BackButtonWithToggleBasedOnInputGameStats escape = panel.AddComponent<BackButtonWithToggleBasedOnInputGameStats>().Set("backButton", back);
            // Clicking Back and pressing Escape both end in the same handler component, so the two
            // ways of closing behave alike.
            back.onClick.AddListener(escape.OnCloseGameStats);
            SceneParts.OnVoid(panel, "Events/OnEscapePress", escape.OnEscapePress);

            // A language change refreshes their texts.
            SceneParts.OnVoid(panel, "Events/OnLanguageChanged", statistics.OnLanguageChanged, runStats.OnLanguageChanged, achievements.OnLanguageChanged);

            // Filled once the menu has started, as the game fills them once per main-menu load
            // (the run history is loaded there, and the next ended run is added to it); the panel
            // is put away again with the statistics tab the one shown.
            UnityEvent initialize = new UnityEvent();
            // The panel is switched on first because Unity runs Awake only on active objects. The
            // three fills below then work on awakened, active components.
            initialize.AddListener(() => panel.SetActive(true));
            // The three canvases are filled in the same order they were built. Each reads its data
            // through the fields its builder set.
            initialize.AddListener(statistics.OnInitializeGameStatsAndCompendium);
            initialize.AddListener(runStats.OnInitializeGameStatsAndCompendium);
            initialize.AddListener(achievements.OnInitializeGameStatsAndCompendium);
            // The statistics tab is selected before hiding, so the next time the panel opens it
            // shows statistics, whatever the fills left active.
            initialize.AddListener(Show(tabs[0]));
            // The panel is left hidden after filling and is shown again only when the menu opens
            // it.
            initialize.AddListener(() => panel.SetActive(false));
            // A scene object carries the event and invokes it on Start. Because Start runs after
            // every Awake in the scene, the fill happens once per load of the menu scene, after
            // all the components built here exist.
            SceneKit.Make<UnityEventInstance>("GameStatsSetup").Set("Event", initialize).Set("invokeOnStart", true);
        }

        #region Statistics

        /// <summary>
        /// Builds the two statistics prefabs (a row and a per-character panel), registers both in
        /// the pool and returns the canvas that spawns the panels.
        /// </summary>
        static CanvasStatistics BuildStatistics(Transform root, PoolHandler pool)
        {
            // A statistic row: its name and its value.
            GameObject infoPrefab = EngineHost.CreatePrefab("StatisticsInfo");
            // RectTransform is added before any child is created, replacing the plain Transform.
            // This way the Name and Value texts are parented to a UI rect.
            infoPrefab.AddComponent<RectTransform>();
            // The row prefab's StatisticsInfo component is kept so the panel can be given a
            // component reference rather than a bare GameObject.
            StatisticsInfo info = infoPrefab.AddComponent<StatisticsInfo>()
                .Set("nameTMP", SceneKit.Make<TextMeshProUGUI>("Name", infoPrefab.transform))
                .Set("valueTMP", SceneKit.Make<TextMeshProUGUI>("Value", infoPrefab.transform))
                .Set("horizontalLayoutGroup", infoPrefab.AddComponent<HorizontalLayoutGroup>());

            // A panel: its title (the character or "overall") over the grid of rows.
            GameObject panelPrefab = EngineHost.CreatePrefab("PanelStatistics");
            panelPrefab.AddComponent<RectTransform>();
            // The title is created before the grid, so it sits above the grid in child order.
            TextMeshProUGUI title = SceneKit.Make<TextMeshProUGUI>("Title", panelPrefab.transform);
            RectTransform grid = SceneParts.Rect("Statistics", panelPrefab.transform);
            // The grid rect is both the content parent the rows go under and the holder of the
            // GridLayoutGroupEx that arranges them.
            PanelStatistics panelStatistics = panelPrefab.AddComponent<PanelStatistics>()
                .Set("title", title)
                .Set("statisticsInfoPrefab", info)
                .Set("content", grid)
                .Set("gridLsyoutEx", grid.gameObject.AddComponent<GridLayoutGroupEx>());

            // Both prefabs are pooled. The panel prefab points at the row prefab's component, so
            // the two are registered together.
            pool.AddPool(infoPrefab);
            pool.AddPool(panelPrefab);

            // The canvas sits directly under the panel root. This is one of the three objects the
            // tab buttons switch between.
            RectTransform tab = SceneParts.Rect("StatisticsCanvas", root);
            // The four statistics assets are loaded by path in this order. For example, "Moonie"
            // becomes "Statistics/MoonieStatistics". That gives Overall, Moonie, Cellarius and
            // Orion, with Overall at index 0.
            return tab.gameObject.AddComponent<CanvasStatistics>()
                .Set("characterStatistics", new[] { "Overall", "Moonie", "Cellarius", "Orion" }.Select(panel => SceneKit.Asset<CharacterStatistics>("Statistics/" + panel + "Statistics")).ToArray())
                .Set("panelPrefab", panelStatistics)
                .Set("content", SceneParts.Rect("Content", tab))
                .Set("scrollbar", SceneKit.Make<Scrollbar>("Scrollbar", tab))
                .Set("statisticsCanvas", tab.gameObject.AddComponent<Canvas>());
        }

        #endregion

        #region Achievements

        /// <summary>
        /// Builds the achievement row and group prefabs, pools them and returns the achievements
        /// canvas. The root panel is passed in and stored as rootGameStatsPanel.
        /// </summary>
        static CanvasAchievements BuildAchievements(Transform root, PoolHandler pool, GameObject panel)
        {
            // The lock icon shown on locked and hidden achievements.
            Sprite lockSprite = Sprite.Create(null, new Rect(0f, 0f, 1f, 1f), Vector2.zero);
            lockSprite.name = "Locked";

            // An achievement row: icon, name and description.
            GameObject instancePrefab = EngineHost.CreatePrefab("AchievementInstance");
            // The row's own RectTransform is kept and given to AchievementInstance as its panel
            // field.
            RectTransform instancePanel = instancePrefab.AddComponent<RectTransform>();
            // Each row gets its icon, name and description texts plus the shared lock sprite, and
            // every pooled row refers to that same sprite.
            AchievementInstance instance = instancePrefab.AddComponent<AchievementInstance>()
                .Set("icon", SceneKit.Make<Image>("Icon", instancePrefab.transform))
                .Set("nameTMP", SceneKit.Make<TextMeshProUGUI>("Name", instancePrefab.transform))
                .Set("descriptionTMP", SceneKit.Make<TextMeshProUGUI>("Description", instancePrefab.transform))
                .Set("lockSprite", lockSprite)
                .Set("panel", instancePanel);

            // A group of rows under its title: the neutral achievements or one character's.
            GameObject panelPrefab = EngineHost.CreatePrefab("AchievementsPanelInfo");
            panelPrefab.AddComponent<RectTransform>();
            // The result of this chain is not kept. The canvas reaches the AchievementsPanelInfo
            // component again through GetComponent when its fields are set below.
            panelPrefab.AddComponent<AchievementsPanelInfo>()
                .Set("achievementInstancePrefab", instance)
                .Set("titleTMP", SceneKit.Make<TextMeshProUGUI>("Title", panelPrefab.transform))
                .Set("hiddenCharacter", SceneKit.Asset<Character>("Characters/Orion"))
                .Set("content", SceneParts.Rect("Achievements", panelPrefab.transform));

            // The row and group prefabs are registered in the shared pool next to the statistics
            // prefabs.
            pool.AddPool(instancePrefab);
            pool.AddPool(panelPrefab);

            // The achievements canvas, like the others, is a direct child of the panel root.
            RectTransform tab = SceneParts.Rect("AchievementsCanvas", root);
            // The Unlocked rect carries both the unlocked-count text and the horizontal layout
            // around it. The canvas gets both as separate fields.
            RectTransform unlocked = SceneParts.Rect("Unlocked", tab);
            return tab.gameObject.AddComponent<CanvasAchievements>()
                .Set("unlockedTMP", unlocked.gameObject.AddComponent<TextMeshProUGUI>())
                .Set("unlockedAchievementPanelHorizontalLayoutGroup", unlocked.gameObject.AddComponent<HorizontalLayoutGroup>())
                .Set("achievementsPanelInfoPrefab", panelPrefab.GetComponent<AchievementsPanelInfo>())
                .Set("achievementsList", SceneKit.Asset<AchievementsList>("Lists/AchievementsList"))
                .Set("contentTransform", SceneParts.Rect("Content", tab))
                .Set("scrollbar", SceneKit.Make<Scrollbar>("Scrollbar", tab))
                .Set("rootGameStatsPanel", panel)
                .Set("achievementsCanvas", tab.gameObject.AddComponent<Canvas>());
        }

        #endregion

        #region Run history

        /// <summary>
        /// Builds the run-history canvas and everything it shows, then returns it with all its
        /// fields set in one chain. The CanvasRunStats component is created first so the dropdown
        /// and button handlers can bind to its methods before its fields exist.
        /// </summary>
        static CanvasRunStats BuildRunStats(Transform root, PoolHandler pool)
        {
            RectTransform tab = SceneParts.Rect("RunStatsCanvas", root);
            CanvasRunStats runStats = tab.gameObject.AddComponent<CanvasRunStats>();

            // The gamepad drivers of the run history and of its two cards (the cards' faces are read
            // by the shops' card drivers), idle until started; SceneKit.Wire sets their fields.
            tab.gameObject.AddComponent<RunstatsJoystickInput>().enabled = false;
            // These preview input components stay on the canvas object alongside the idle
            // RunstatsJoystickInput.
            tab.gameObject.AddComponent<RunstatsCompanionPreviewJoystickInput>();
            tab.gameObject.AddComponent<RunstatsDicePreviewJoystickInput>();
            tab.gameObject.AddComponent<ShopRewardCompanionPreviewJoystickInput>();
            tab.gameObject.AddComponent<ShopRewardDicePreviewJoystickInput>();
            // The search includes inactive objects, so at most one DicePreviewJoystickInput is
            // created per scene. If another builder already made one, none is added here.
            if (Object.FindObjectOfType<DicePreviewJoystickInput>(true) == null) SceneKit.Make<DicePreviewJoystickInput>("DicePreviewJoystickInput");

            // The filters: the run by date, and the character, result and difficulty shown.
            TMP_Dropdown date = Dropdown("Date", tab, runStats.LoadRunDataByDateIndex);
            // Character, result and difficulty share one handler, so changing any of the three
            // reapplies the filters and loads the first matching run. The date dropdown instead
            // loads the run at the chosen index.
            TMP_Dropdown character = Dropdown("Character", tab, runStats.OnFilterAndLoadFirstRunData);
            TMP_Dropdown winLose = Dropdown("WinLose", tab, runStats.OnFilterAndLoadFirstRunData);
            TMP_Dropdown difficulty = Dropdown("Difficulty", tab, runStats.OnFilterAndLoadFirstRunData);
            // The previous and next run buttons get a FadeCanvasGroup on their own objects. Those
            // fades, not the Buttons, are what the canvas stores.
            FadeCanvasGroup previous = Fade(SceneParts.MakeButton("PreviousRun", tab, "RunStats_Previous", runStats.PreviousRunButton));
            FadeCanvasGroup next = Fade(SceneParts.MakeButton("NextRun", tab, "RunStats_Next", runStats.NextRunButton));

            // The run shown: who played it, how long, its result, score and levels.
            RectTransform info = SceneParts.Rect("Run", tab);
            // The CharacterName rect groups the avatar and the name text, and gets its horizontal
            // layout in the chain below.
            RectTransform characterName = SceneParts.Rect("CharacterName", info);
            Image avatar = SceneKit.Make<Image>("Avatar", characterName);
            TextMeshProUGUI characterText = SceneKit.Make<TextMeshProUGUI>("Character", characterName);
            RectTransform timeRun = SceneParts.Rect("RunTime", info);
            TextMeshProUGUI winLoseText = SceneKit.Make<TextMeshProUGUI>("Result", info);
            RectTransform score = SceneParts.Rect("Score", info);

            // Path, blessings and sentinels: lines of items, the first line opening with the title.
            RectTransform path = SceneParts.Rect("Path", info);
            // Only the path line gets its title text here. The blessings and sentinels titles get
            // a null key, so their text comes from the localized strings set in the chain below.
            TextMeshProUGUI pathTitle = FirstLine(path, "RunStats_Path");
            RectTransform blessings = SceneParts.Rect("Blessings", info);
            TextMeshProUGUI blessingsTitle = FirstLine(blessings, null);
            RectTransform sentinels = SceneParts.Rect("Sentinels", info);
            TextMeshProUGUI sentinelsTitle = FirstLine(sentinels, null);
            // The dice: the title, then the grid of dice items.
            RectTransform dice = SceneParts.Rect("Dice", info);
            TextMeshProUGUI diceTitle = SceneKit.Make<TextMeshProUGUI>("Title", dice);
            // The dice grid sits under the dice title in the Dice rect. It is stored both as
            // diceGridLayout and, through its parent, as diceParentTransform.
            GridLayoutGroup diceGrid = SceneKit.Make<GridLayoutGroup>("DiceGrid", dice);
            diceGrid.constraintCount = 4;

            // Four item prefabs are built. Only the sentinel and dice items are registered in the
            // pool here.
            GameObject pathItem = RunPathItem();
            GameObject blessingItem = SceneParts.BlessingIcon("RunBlessingItem").gameObject;
            GameObject sentinelItem = RunSentinelItem();
            GameObject diceItem = RunDiceItem();
            pool.AddPool(sentinelItem);
            pool.AddPool(diceItem);

            // Every field is named by string, so renaming a field in CanvasRunStats means changing
            // its string here. In orderDiceTiers, Hex is appended after a copy of the tier list:
            // for tiers A, B and C the order becomes A, B, C, Hex.
            runStats
                .Set("runstatsCanvas", tab.gameObject.AddComponent<Canvas>())
                .Set("saveSystem", SceneParts.SaveSystem)
                .Set("runStatsData", SceneKit.Asset<RunStatsData>("Save/RunStatsData"))
                .Set("charactersData", SceneKit.Asset<CharactersList>("Characters/CharactersList"))
                .Set("winLoseData", SceneKit.Asset<StringListReference>("Statistics/RunStatsWinLose"))
                .Set("difficultyData", SceneKit.Asset<StringListReference>("Statistics/RunStatsDifficulty"))
                .Set("dateDropdown", date)
                .Set("charactersDropdown", character)
                .Set("winLoseDropdown", winLose)
                .Set("difficultyDropdown", difficulty)
                .Set("characterAvatar", avatar)
                .Set("characterNameHorizontalLayoutGroup", characterName.gameObject.AddComponent<HorizontalLayoutGroup>())
                .Set("infoPanel", info)
                .Set("timeRunObj", timeRun.gameObject)
                .Set("timeRunHorizontalLayoutGroup", timeRun.gameObject.AddComponent<HorizontalLayoutGroup>())
                .Set("timeRunTMP", SceneKit.Make<TextMeshProUGUI>("Time", timeRun))
                .Set("characterTMP", characterText)
                .Set("winLoseTMP", winLoseText)
                .Set("xpScoreHorizontalLayoutGroup", score.gameObject.AddComponent<HorizontalLayoutGroup>())
                .Set("xpScoreTMP", SceneKit.Make<TextMeshProUGUI>("ScoreXP", score))
                .Set("winColor", Color.green)
                .Set("loseColor", Color.red)
                .Set("scrollbar", SceneKit.Make<Scrollbar>("Scrollbar", tab))
                .Set("forceRebuildInfoTransforms", new[] { info })
                .Set("anomalyLevelPanel", LevelPanel("AnomalyLevel", info, "DifficultyLevels/AnomalyLevel"))
                .Set("astreaLevelPanel", LevelPanel("AstreaLevel", info, "DifficultyLevels/AstreaLevel"))
                .Set("nodeViewFactory", SceneKit.Asset<NodeViewFactory>("Map/NodeViewFactory"))
                .Set("pathParentTransform", path)
                .Set("pathItemPrefab", pathItem)
                .Set("pathLayoutPrefab", Layout("PathLine"))
                .Set("titlePaths", pathTitle)
                .Set("allOmensList", SceneKit.Asset<OmensList>("Lists/AllOmensList"))
                .Set("blessingParentTransform", blessings)
                .Set("blessingItemPrefab", blessingItem)
                .Set("blessingLayoutPrefab", Layout("BlessingsLine"))
                .Set("titleBlessings", blessingsTitle)
                .Set("blessingLocalizedStringReference", new UnityEngine.Localization.LocalizedString(SceneParts.StringTable, "RunStats_Blessings"))
                .Set("allCompanions", SceneKit.Asset<CompanionsList>("Lists/AllCompanionsList"))
                .Set("effectsList", SceneKit.Asset<EffectsList>("Battle/Effects/EffectsList"))
                .Set("sentinelParentTransform", sentinels)
                .Set("sentinelItemPrefab", sentinelItem)
                .Set("titleSentinels", sentinelsTitle)
                .Set("sentinelsLayoutPrefab", Layout("SentinelsLine"))
                .Set("sentinelsLocalizedStringReference", new UnityEngine.Localization.LocalizedString(SceneParts.StringTable, "RunStats_Sentinels"))
                .Set("runStatsCompanionPreviewInstance", SceneParts.Zoomable<ZoomableInstance>("SentinelPreviewButton", tab, null))
                .Set("runStatsCompanionPreviewCanvas", CompanionPreview(tab))
                .Set("allPlayerDicesList", SceneKit.Asset<AllPlayerDicesList>("Lists/AllPlayerDicesList"))
                .Set("orderDiceTiers", new List<DiceTier>(SceneKit.Asset<DiceTiersList>("Dice/Tiers/DiceTiersList").diceTiers) { SceneKit.Asset<DiceTier>("Dice/Tiers/Hex") })
                .Set("diceParentTransform", dice)
                .Set("diceItemPrefab", diceItem)
                .Set("titleDice", diceTitle)
                .Set("diceLayoutPrefab", Layout("DiceLine"))
                .Set("diceLocalizedStringReference", new UnityEngine.Localization.LocalizedString(SceneParts.StringTable, "RunStats_Dice"))
                .Set("diceGridLayout", diceGrid)
                .Set("runStatsDicePreviewCanvas", DicePreview(tab))
                .Set("previousButton", previous)
                .Set("nextButton", next)
                .Set("previousButtonGlyph", Fade(SceneParts.Rect("PreviousGlyph", tab, false)))
                .Set("nextButtonGlyph", Fade(SceneParts.Rect("NextGlyph", tab, false)));
            return runStats;
        }

        /// <summary>
        /// Creates a dropdown under the parent. The listener receives the newly selected option's
        /// index.
        /// </summary>
        static TMP_Dropdown Dropdown(string name, Transform parent, UnityAction<int> onValueChanged)
        {
            TMP_Dropdown dropdown = SceneKit.Make<TMP_Dropdown>(name, parent);
            dropdown.onValueChanged.AddListener(onValueChanged);
            return dropdown;
        }

        /// <summary>
        /// Adds the fade to the component's GameObject, not to the component itself, and returns
        /// it. This lets buttons, rects and preview cards all be handed over as FadeCanvasGroup
        /// fields.
        /// </summary>
        static FadeCanvasGroup Fade(Component owner)
        {
            return owner.gameObject.AddComponent<FadeCanvasGroup>();
        }

        // The first line of a list: its title, then the first items.
        static TextMeshProUGUI FirstLine(Transform parent, string key)
        {
            // The line gets its horizontal layout before the title is made. The title is therefore
            // the line's first child, and items placed on the line afterwards follow it.
            RectTransform line = SceneParts.Rect("Line", parent);
            line.gameObject.AddComponent<HorizontalLayoutGroup>();
            TextMeshProUGUI title = SceneKit.Make<TextMeshProUGUI>("Title", line);
            // A null key leaves the title's text untouched, for lines whose title is filled from a
            // localized string elsewhere.
            if (key != null) title.text = SceneParts.Text(key);
            return title;
        }

        // A further line of a list, taken from the pool as the first fills up.
        static GameObject Layout(string name)
        {
            // Each layout line is a bare prefab with only a rect and a horizontal layout. The
            // canvas stores it as a prefab field for the path, blessings, sentinels and dice.
            GameObject line = EngineHost.CreatePrefab(name);
            line.AddComponent<RectTransform>();
            line.AddComponent<HorizontalLayoutGroup>();
            return line;
        }

        // A node of the run's path: its icon; hovered, its name.
        static GameObject RunPathItem()
        {
            // The RectTransform is added before Zoomable and the Icon child, so the icon is
            // parented to a UI rect.
            GameObject item = EngineHost.CreatePrefab("RunPathItem");
            item.AddComponent<RectTransform>();
            // The Icon image created under the item becomes the PathInstance's pathImage.
            DiceCards.Zoomable<PathInstance>(item, true).Set("pathImage", SceneKit.Make<Image>("Icon", item.transform));
            return item;
        }

        // A sentinel of the run: its name and level; a click shows its card.
        static GameObject RunSentinelItem()
        {
            // Builds the sentinel item prefab that is pooled in BuildRunStats.
            GameObject item = EngineHost.CreatePrefab("RunSentinelItem");
            item.AddComponent<RectTransform>();
            // The Button is added before the SentinelItem so the click can be wired to it once the
            // item's fields are set.
            Button button = item.AddComponent<Button>();
            SentinelItem sentinel = DiceCards.Zoomable<SentinelItem>(item)
                .Set("nameTMP", SceneKit.Make<TextMeshProUGUI>("Name", item.transform))
                .Set("lockedIcon", SceneKit.Make("LockedIcon", item.transform, false))
                .Set("OnSelectSentinelItem", SceneKit.Asset<SentinelItemEvent>("Events/OnSelectSentinelItem"))
                .Set("onShowRuntimeCompanionPreview", SceneKit.Asset<RuntimeCompanionEvent>("Events/OnShowRuntimeCompanionPreview"))
                .Set("OnMouseOverSentinelItem", SceneKit.Asset<SentinelItemEvent>("Events/OnMouseOverSentinelItem"))
                .Set("OnMouseExitSentinelItem", SceneKit.Asset<VoidEvent>("Events/OnMouseExitSentinelItem"));
            // A click calls SentinelItem.OnClick. The item holds OnSelectSentinelItem, the same
            // event asset CompanionPreview listens to, which is how a click reaches the sentinel
            // card.
            button.onClick.AddListener(sentinel.OnClick);
            return item;
        }

        // A die of the run: its amount and name; a click shows its card.
        static GameObject RunDiceItem()
        {
            // Builds the dice item prefab that is pooled in BuildRunStats. It has the same shape
            // as the sentinel item, plus a forged icon.
            GameObject item = EngineHost.CreatePrefab("RunDiceItem");
            item.AddComponent<RectTransform>();
            Button button = item.AddComponent<Button>();
            DiceItem dice = DiceCards.Zoomable<DiceItem>(item)
                .Set("nameTMP", SceneKit.Make<TextMeshProUGUI>("Name", item.transform))
                .Set("lockedIcon", SceneKit.Make("LockedIcon", item.transform, false))
                .Set("forgedIcon", SceneKit.Make("ForgedIcon", item.transform, false))
                .Set("OnSelectDiceItem", SceneKit.Asset<DiceItemEvent>("Events/OnSelectDiceItem"))
                .Set("OnMouseOverDiceItem", SceneKit.Asset<DiceItemEvent>("Events/OnMouseOverDiceItem"))
                .Set("OnMouseExitDiceItem", SceneKit.Asset<VoidEvent>("Events/OnMouseExitDiceItem"));
            // A click calls DiceItem.OnClick. The item holds OnSelectDiceItem, the same event
            // asset DicePreview listens to.
            button.onClick.AddListener(dice.OnClick);
            return item;
        }

        // The icon and level of a difficulty the run was played at, hidden at level 0.
        static DifficultyLevelIconAndLevelPanelRunStats LevelPanel(string name, Transform parent, string difficultyLevel)
        {
            // The two level panels, AnomalyLevel and AstreaLevel, are built by this method. Each
            // gets its own DifficultyLevel asset loaded by path.
            RectTransform panel = SceneParts.Rect(name, parent, false);
            return panel.gameObject.AddComponent<DifficultyLevelIconAndLevelPanelRunStats>()
                .Set("difficultyLevelTMP", SceneKit.Make<TextMeshProUGUI>("Level", panel))
                .Set("difficultyLevelImage", SceneKit.Make<Image>("Icon", panel))
                .Set("difficultyLevel", SceneKit.Asset<DifficultyLevel>(difficultyLevel));
        }

        // The card a clicked die of the run shows, with previous and next through the run's dice.
        static RunStatsDicePreviewCanvas DicePreview(Transform parent)
        {
            // The dice card lives under the run-history canvas, so it shows only while that tab is
            // active.
            RectTransform card = SceneParts.Rect("RunDicePreview", parent);
            // The card starts fully transparent. The FadeCanvasGroup added later sits on the same
            // object as this CanvasGroup.
            card.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            RunStatsDicePreviewCanvas preview = card.gameObject.AddComponent<RunStatsDicePreviewCanvas>();
            // The shared die card is created under the preview and made zoomable.
            DicePreview cardPreview = DiceCards.MakeCard(card, "Card", false);
            DiceCards.Zoomable<ZoomableInstance>(cardPreview.gameObject);
            preview
                .Set("dicePreview", cardPreview)
                .Set("fadeCanvasGroup", Fade(card))
                .Set("previousButton", SceneParts.MakeButton("PreviousDie", card, "RunStats_Previous"))
                .Set("nextButton", SceneParts.MakeButton("NextDie", card, "RunStats_Next"));
            // The listener is bound to the OnSelectDiceItem asset that every RunDiceItem raises on
            // click. Its response forwards the selected item to preview.OnSelectDiceItem, so
            // clicking a die in the run opens this card.
            DiceItemListener listener = card.gameObject.AddComponent<DiceItemListener>().Set("_GameEvent", SceneKit.Asset<DiceItemEvent>("Events/OnSelectDiceItem"));
            ((UnityDiceItemEvent)SceneKit.Get(listener, "_UnityEventResponse")).AddListener(preview.OnSelectDiceItem);
            // A raised OnHideDicePreview event closes the card through the preview's own handler.
            SceneParts.OnVoid(card.gameObject, "Events/OnHideDicePreview", preview.OnHideDicePreview);
            return preview;
        }

        // The card a clicked sentinel of the run shows, with previous and next through the run's sentinels.
        static RunStatsCompanionPreviewCanvas CompanionPreview(Transform parent)
        {
            // The sentinel card is built the same way as the dice card: a transparent child of the
            // run-history canvas.
            RectTransform card = SceneParts.Rect("RunSentinelPreview", parent);
            card.gameObject.AddComponent<CanvasGroup>().alpha = 0f;

            // The sentinel at its level, or its die's card; the switch turns from one to the other.
            RectTransform sentinel = SceneParts.Rect("Card", card);
            // The card holds both the sentinel view and a die card. ToggleDiceAndCompanion
            // switches which of the two is shown.
            CompanionRewardInstance companionReward = sentinel.gameObject.AddComponent<CompanionRewardInstance>()
                .Set("companionGameObject", SceneKit.Make("Sentinel", sentinel))
                .Set("dicePreview", DiceCards.MakeCard(sentinel, "Die", false))
                .Set("companionNameText", SceneKit.Make<TextMeshProUGUI>("Name", sentinel))
                .Set("companionLevelText", SceneKit.Make<TextMeshProUGUI>("Level", sentinel));
            DiceCards.Zoomable<ZoomableInstance>(sentinel.gameObject);
            // The switch button raises the same OnShowSentinels asset this listener reads, so the
            // card always follows the button. The Discovered state is always passed here.
            SceneParts.OnBool(sentinel.gameObject, "Events/OnShowSentinels", show => companionReward.ToggleDiceAndCompanion(show, CompendiumItemState.Discovered));
            // The ShowDice button is a zoomable MouseOverButtons. Its Button, label and icon are
            // handed to the switch component.
            MouseOverButtons showDice = SceneParts.Zoomable<MouseOverButtons>("ShowDice", card, null);
            // showDiceID and showSentinelID are the text keys the switch shows for its two states.
            SwitchBetweenDiceCompanionButton switchButton = showDice.Add<SwitchBetweenDiceCompanionButton>()
                .Set("showDiceID", "RunStats_ShowDice")
                .Set("showSentinelID", "RunStats_ShowSentinel")
                .Set("button", showDice.GetComponent<Button>())
                .Set("buttonText", SceneKit.Make<TextMeshProUGUI>("Label", showDice.transform))
                .Set("buttonIconImage", SceneKit.Make<Image>("Icon", showDice.transform))
                .Set("mouseOverButtons", showDice)
                .Set("OnShowSentinelsEvent", SceneKit.Asset<BoolEvent>("Events/OnShowSentinels"));

            // The preview ties the sentinel card, the switch, the fade and its own previous and
            // next buttons together.
            RunStatsCompanionPreviewCanvas preview = card.gameObject.AddComponent<RunStatsCompanionPreviewCanvas>();
            preview
                .Set("companionReward", companionReward)
                .Set("switchBetweenDiceCompanionButton", switchButton)
                .Set("fadeCanvasGroup", Fade(card))
                .Set("previousButton", SceneParts.MakeButton("PreviousSentinel", card, "RunStats_Previous"))
                .Set("nextButton", SceneParts.MakeButton("NextSentinel", card, "RunStats_Next"));
            // The listener is bound to the OnSelectSentinelItem asset that RunSentinelItem raises
            // on click. It forwards the selected item to preview.OnSelectSentinelItem.
            SentinelItemListener listener = card.gameObject.AddComponent<SentinelItemListener>().Set("_GameEvent", SceneKit.Asset<SentinelItemEvent>("Events/OnSelectSentinelItem"));
            ((UnitySentinelItemEvent)SceneKit.Get(listener, "_UnityEventResponse")).AddListener(preview.OnSelectSentinelItem);
            // A raised OnHideCompanionPreview event closes the sentinel card.
            SceneParts.OnVoid(card.gameObject, "Events/OnHideCompanionPreview", preview.OnHideCompanionPreview);
            // The returned preview is stored on CanvasRunStats as runStatsCompanionPreviewCanvas.
            return preview;
        }

        #endregion
    }
}
