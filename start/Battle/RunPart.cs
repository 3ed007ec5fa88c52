// The battle scene's run: BattleSceneInitializer that starts or resumes the run,
// the run modifiers, the chosen character's info, and the map view (MapManager with its rows of
// node buttons, MapScroll, MapSideDetail, the chapter label, the map button and the gamepad's map
// input).
using System;
using Astrea;
using Astrea.GameStates;
using Astrea.RunModifiers;
using GalreNia.Events;
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static class RunPart
    {
        public static void Build()
        {
            MapHandler mapHandler = SceneKit.Asset<MapHandler>("Map/MapHandler");
            PlayerData playerData = SceneKit.Asset<PlayerData>("Player/PlayerData");

            // The run's modifiers, read when the scene starts.
            SceneKit.Make<RunModifiersManager>("RunModifiersManager")
                .Set("runModifiersHandler", SceneKit.Asset<RunModifiersHandler>("RunModifiers/RunModifiersHandler"));

            // Starts the run (new: reset to the character's data; continued: rebuilt from the save),
            // then the battle the save was in or the map.
            BattleSceneInitializer initializer = SceneKit.Make<BattleSceneInitializer>("BattleSceneInitializer")
                .Set("saveSystem", SceneParts.SaveSystem)
                .Set("mapHandler", mapHandler)
                .Set("OnInitializeOmensPanel", Event("OnInitializeOmensPanel"))
                .Set("OnInitializeCompanions", Event("OnInitializeCompanions"))
                .Set("OnInitializeScenario", Event("OnInitializeScenario"))
                .Set("OnBattleSceneInitializedOnBattle", Event("OnBattleSceneInitializedOnBattle"))
                .Set("OnChangeToAstreaSecondPhaseScenario", Event("OnChangeToAstreaSecondPhaseScenario"))
                .Set("OnChangeToAstreaFirstPhaseScenario", Event("OnChangeToAstreaFirstPhaseScenario"))
                .Set("playerData", playerData)
                .Set("playerDicePool", SceneKit.Asset<PlayerDiceInventoryData>("Player/DicePool"))
                .Set("playerDiscardPool", SceneKit.Asset<PlayerDiceInventoryData>("Player/Discard"))
                .Set("playerDrawPool", SceneKit.Asset<PlayerDiceInventoryData>("Player/DiceBag"))
                .Set("currentCompanions", SceneKit.Asset<CurrentCompanions>("Player/CurrentCompanions"));
            SceneParts.OnVoid(initializer.gameObject, "Events/OnLocalizedTableLoaded", initializer.OnLocalizedTableLoaded);

            CharacterInfo(playerData);
            Map(mapHandler, playerData);
        }

        // The upper-left info of the run: the character's name and title, the difficulty levels
        // chosen for it, and the size of its dice pool.
        static void CharacterInfo(PlayerData playerData)
        {
            RectTransform info = SceneParts.Rect("CharacterInfo");
            RectTransform anomaly = SceneParts.Rect("AnomalyLevel", info);
            RectTransform astrea = SceneParts.Rect("AstreaLevel", info);
            CharacterInfoPanel panel = info.gameObject.AddComponent<CharacterInfoPanel>()
                .Set("playerData", playerData)
                .Set("characterNameText", SceneKit.Make<TextMeshProUGUI>("Name", info))
                .Set("characterTitleText", SceneKit.Make<TextMeshProUGUI>("Title", info))
                .Set("anomalyLevel", SceneKit.Asset<DifficultyLevel>("DifficultyLevels/AnomalyLevel"))
                .Set("anomalyLevelPanel", anomaly.gameObject)
                .Set("anomalyLevelText", SceneKit.Make<TextMeshProUGUI>("Level", anomaly))
                .Set("anomalyLevelImage", anomaly.gameObject.AddComponent<Image>())
                .Set("astreaLevel", SceneKit.Asset<DifficultyLevel>("DifficultyLevels/AstreaLevel"))
                .Set("astreaLevelPanel", astrea.gameObject)
                .Set("astreaLevelText", SceneKit.Make<TextMeshProUGUI>("Level", astrea))
                .Set("astreaLevelImage", astrea.gameObject.AddComponent<Image>())
                .Set("difficultyLevelsLine", SceneParts.Rect("DifficultyLevelsLine", info))
                .Set("leftUpperHUDJoystickKeyboardGlyph", SceneParts.Rect("Glyph", info));
            SceneParts.OnVoid(info.gameObject, "Events/OnLocalizedTableLoaded", panel.OnLocalizedTableLoaded);

            // The pool's size, as the pool raises it.
            TextMeshProUGUI dicePool = SceneKit.Make<TextMeshProUGUI>("DicePool", info);
            SceneParts.OnString(dicePool.gameObject, "Events/OnDicePoolChange", value => dicePool.text = value);

            // The run's star shards (gold), as PlayerData raises them.
            TextMeshProUGUI gold = SceneKit.Make<TextMeshProUGUI>("Gold", info);
            gold.gameObject.AddComponent<ZoomableInstance>();
            gold.gameObject.AddComponent<AssignZoomableInstance>().Set("zoomableInstanceReference", SceneKit.Asset<ZoomableInstanceReference>("Variables/StarShardsZoomableInstanceReference"));
            SceneParts.OnString(gold.gameObject, "Events/OnModifyGold", value => gold.text = value);
        }

        // The map: one row per level (the boss row first), a button per node; the nodes the
        // player can travel to are the interactable ones.
        static void Map(MapHandler mapHandler, PlayerData playerData)
        {
            GameController gameController = SceneParts.GameController;
            NodeViewFactory nodeViewFactory = SceneKit.Asset<NodeViewFactory>("Map/NodeViewFactory");
            nodeViewFactory.Set("nodeViewPrefab", NodePrefab());

            RectTransform map = SceneParts.Rect("Map");
            map.gameObject.AddComponent<Canvas>();
            map.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            FadeCanvasGroup fade = map.gameObject.AddComponent<FadeCanvasGroup>();

            // The scrolled content between its top and bottom limits.
            RectTransform scroll = SceneParts.Rect("MapScroll", map);
            RectTransform rows = SceneParts.Rect("Rows", scroll);
            GameObject inputBlocker = SceneParts.Rect("InputBlocker", scroll, false).gameObject;
            ScrollRect scrollRect = scroll.gameObject.AddComponent<ScrollRect>();
            Type mapScrollType = typeof(MapHandler).Assembly.GetType("MapScroll");
            scroll.gameObject.AddComponent(mapScrollType)
                .Set("scrollRect", scrollRect)
                .Set("contentPanel", rows)
                .Set("topLimit", SceneParts.Rect("TopLimit", scroll))
                .Set("bottomLimit", SceneParts.Rect("BottomLimit", scroll))
                .Set("inputBlocker", inputBlocker)
                .Set("mapHandler", mapHandler)
                .Set("OnStartChapterAnimation", Event("OnStartChapterAnimation"))
                .Set("OnMapScrollTopBottomAnimationEnded", Event("OnMapScrollTopBottomAnimationEnded"));

            RectTransform sideDetail = SceneParts.Rect("SideDetail", map);
            RectTransform mask = SceneParts.Rect("Mask", sideDetail);
            sideDetail.gameObject.AddComponent<MapSideDetail>()
                .Set("detailsContainer", SceneParts.Rect("Details", mask))
                .Set("maskContainer", mask.gameObject.AddComponent<LayoutElement>());

            MapManager mapManager = map.gameObject.AddComponent<MapManager>()
                .Set("mapHandler", mapHandler)
                .Set("mapHistory", mapHandler.MapHistory)
                .Set("nodeViewFactory", nodeViewFactory)
                .Set("saveSystem", SceneParts.SaveSystem)
                .Set("fadeCanvasGroup", fade)
                .Set("rowsParent", rows)
                .Set("nodeRowPrefab", RowPrefab(playerData, gameController));
            SceneParts.OnBool(map.gameObject, "Events/OnToggleMap", mapManager.OnToggleMap);
            // Back on the map after a battle; after an area's boss the run goes on to the next area.
            SceneParts.OnVoid(map.gameObject, "Events/OnEnteredMap", mapManager.OnEnteredMap);
            SceneKit.Make<MapJoystickInput>("MapJoystickInput", map);

            // The area's scenery and its chapter label.
            foreach (AreaEnum area in (AreaEnum[])SceneKit.Get(mapHandler, "areaOrder"))
            {
                area.AreaEnviromentData.EnviromentPrefab = EngineHost.CreatePrefab(area.name + "Environment");
            }
            EnviromentInitializer enviroment = SceneKit.Make<EnviromentInitializer>("Enviroment")
                .Set("mapHandler", mapHandler)
                .Set("OnAreaTextChange", SceneKit.Asset<StringEvent>("Events/OnAreaTextChange"));
            SceneParts.OnVoid(enviroment.gameObject, "Events/OnInitializeScenario", enviroment.OnInitializeScenario);
            SceneParts.OnVoid(enviroment.gameObject, "Events/OnLocalizedTableLoaded", enviroment.OnLocalizedTableLoaded);
            // Back on the map after a battle, the area may have changed (after its boss).
            SceneParts.OnVoid(enviroment.gameObject, "Events/OnEnteredMap", enviroment.OnInitializeScenario);
            // The scenery follows the area each time the map opens.
            VoidListener onMap = enviroment.Add<VoidListener>().Set("_GameEvent", SceneKit.Asset<MapState>("Battle/States/MapState").OnStateChangeVoidEvent);
            ((UnityVoidEvent)SceneKit.Get(onMap, "_UnityEventResponse")).AddListener(_ => enviroment.OnInitializeScenario());

            RectTransform chapter = SceneParts.Rect("Chapter", map);
            chapter.gameObject.AddComponent<CanvasGroup>();
            CurrentArea currentArea = chapter.gameObject.AddComponent<CurrentArea>()
                .Set("mapHandler", mapHandler)
                .Set("currentChapterText", chapter.gameObject.AddComponent<TextMeshProUGUI>())
                .Set("currentChapterFadeCanvasGroup", chapter.gameObject.AddComponent<FadeCanvasGroup>())
                .Set("doTweenAnimation", SceneKit.Make<DG.Tweening.DOTweenAnimation>("In", chapter))
                .Set("doTweenAnimationBackwards", SceneKit.Make<DG.Tweening.DOTweenAnimation>("Out", chapter));
            SceneParts.OnString(chapter.gameObject, "Events/OnAreaTextChange", currentArea.OnAreaTextChange);
            SceneParts.OnVoid(chapter.gameObject, "Events/OnStartChapterAnimation", currentArea.OnStartChapterAnimation);
            SceneParts.OnVoid(chapter.gameObject, "Events/OnMapScrollTopBottomAnimationEnded", currentArea.OnMapScrollTopBottomAnimationEnded);

            MapButton(map);
        }

        // Opens and closes the map outside the map state, e.g. during a battle.
        static void MapButton(RectTransform map)
        {
            MouseOverButtons button = SceneParts.Zoomable<MouseOverButtons>("MapButton", null, "Map_Button");
            MapButton mapButton = button.Add<MapButton>()
                .Set("OnToggleMapEvent", SceneKit.Asset<BoolEvent>("Events/OnToggleMap"))
                .Set("buttonOpenMapDescriptionData", SceneKit.Asset<ButtonDescriptionData>("UI/OpenMapButtonDescription"))
                .Set("buttonCloseMapDescriptionData", SceneKit.Asset<ButtonDescriptionData>("UI/CloseMapButtonDescription"))
                .Set("buttonMap", button.GetComponent<Button>())
                .Set("mouseOverButtons", button)
                .Set("imageMapButton", button.Add<Image>());
            button.GetComponent<Button>().onClick.AddListener(mapButton.OnClickMapButton);
            button.Add<AssignZoomableInstance>().Set("zoomableInstanceReference", SceneKit.Asset<ZoomableInstanceReference>("Variables/MapButtonZoomableInstanceReference"));
            // The map's fade has ended: shown or hidden.
            SceneParts.OnBool(button.gameObject, "Events/OnToggleMap", shown =>
            {
                if (shown) mapButton.OnMapManagerEndedTransitionShowMap();
                else mapButton.OnMapManagerEndedTransitionHideMap();
            });
        }

        // A row of the map: the nodes of one level side by side.
        static GameObject RowPrefab(PlayerData playerData, GameController gameController)
        {
            GameObject row = EngineHost.CreatePrefab("Level");
            RectTransform rect = row.AddComponent<RectTransform>();
            row.AddComponent<DefaultNodeRow>()
                .Set("nodeRow", row.AddComponent<HorizontalLayoutGroup>())
                .Set("rectTransform", rect)
                .Set("playerData", playerData)
                .Set("gameController", gameController);
            return row;
        }

        // A node of the map: its button (its path icon), its name, and the highlights of the node
        // visited on its level and of the current one.
        static GameObject NodePrefab()
        {
            GameObject node = EngineHost.CreatePrefab("Node");
            node.AddComponent<RectTransform>();
            node.AddComponent<Button>();
            PathInstance pathInstance = node.AddComponent<PathInstance>()
                .Set("pathImage", node.AddComponent<Image>())
                .Set("zoomDurationReference", SceneKit.Asset<FloatReference>("Variables/ZoomDurationReference"))
                .Set("zoomCurveReference", SceneKit.Asset<AnimationCurveReference>("Variables/ZoomCurveReference"))
                .Set("zoomScale", 1.1f);
            node.AddComponent<NodeView>()
                .Set("nameText", SceneKit.Make<TextMeshProUGUI>("Name", node.transform))
                .Set("visitedHighlight", SceneParts.Label("Visited", node.transform, "Map_Visited", false).gameObject)
                .Set("currentHighlight", SceneParts.Label("Current", node.transform, "Map_Current", false).gameObject)
                .Set("pathInstance", pathInstance);
            return node;
        }

        static VoidEvent Event(string name) => SceneKit.Asset<VoidEvent>("Events/" + name);
    }
}
