// The battle scene's developer tools: DebugHandler keeps them only in a debug build, a
// release build with debug or the event demo. Ctrl+Shift+F1 shows the debug canvas and its panels
// (blessings, dice, battle packages, events, sentinels, enemies at one HP, the precision die),
// Ctrl+Shift+F2 the log of the game's states, Ctrl+Shift+F12 the Graphy overlay. The dice rolling
// test runs from the inspector (inspect TestDiceRolling.InitializeTest).
using System.Collections.Generic;
using System.Linq;
using Astrea;
using Astrea.BattleActions;
using Astrea.GameStates;
using GalreNia.Events;
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static class DebugPart
    {
        /// <summary>
        /// Order matters here: the DebugHandler and every toggle listener go on root, the canvas
        /// exists before the helpers hang their tools on it, and one die prefab is looked up once
        /// and shared by the precision button's InvokeAction and the rolling test.
        /// </summary>
        public static void Build()
        {
            RectTransform root = SceneParts.Rect("Debug");
            // The handler's object to destroy is root itself, so whatever it removes takes the
            // whole tree built below with it: canvas, states' log, Graphy object and rolling test
            // alike.
            root.gameObject.AddComponent<DebugHandler>()
                .Set("gameController", SceneParts.GameController)
                .Set("gameObjectToDestroyOnDemo", root.gameObject);

            RectTransform canvas = SceneParts.Rect("DebugCanvas", root, false);
            // The listener sits on root rather than on the canvas it shows and hides, so it stays
            // on an object this toggle never deactivates; each raised bool goes straight to
            // SetActive.
            SceneParts.OnBool(root.gameObject, "Events/OnToggleDebug", canvas.gameObject.SetActive);

            // The states' log: each state the game enters, shown while toggled on.
            RectTransform states = SceneParts.Rect("DebugState", root, false);
            // The log writes into a TextMeshProUGUI added to its own object, so showing or hiding
            // that object shows or hides the text too.
            DebugLog log = states.gameObject.AddComponent<DebugLog>().Set("textArea", states.gameObject.AddComponent<TextMeshProUGUI>());
            SceneParts.OnBool(root.gameObject, "Events/OnToggleDebugState", states.gameObject.SetActive);
            // Registered on root, the state listener is not tied to the DebugState object's active
            // flag; every string raised by OnGameStateChange reaches OnDebugLogEvent.
            SceneParts.Listen<StringListener, UnityStringEvent>(root.gameObject, "Events/OnGameStateChange").AddListener(log.OnDebugLogEvent);

            // The Graphy overlay is a plug-in not here: its object only follows the event.
            GameObject graphy = SceneKit.Make("Graphy", root, false);
            // Same pattern as the canvas: the bool event only sets the object's active flag.
            SceneParts.OnBool(root.gameObject, "Events/OnToggleGraphy", graphy.SetActive);

            // Each helper adds its panel, buttons or dropdowns as children of the canvas, so all
            // of them appear and vanish with the canvas toggle.
            GainChant(canvas);
            GainDice(canvas);
            ChangeBattle(canvas);
            Events(canvas);
            Sentinels(canvas);

            Toggle oneHP = SceneKit.Make<RectTransform>("AllEnemiesOneHP", canvas).gameObject.AddComponent<Toggle>();
            // The toggle gets no graphics here; its bool goes straight to the EnemyDebug asset's
            // ToggleAllEnemiesOneHP.
            oneHP.onValueChanged.AddListener(SceneKit.Asset<EnemyDebug>("Debug/EnemyDebug").ToggleAllEnemiesOneHP);

            // FirstOrDefault gives null when no pool in the scene holds a die prefab; both the
            // InvokeAction and the rolling test then receive that null.
            GameObject dicePrefab = DicePrefab();
            // The InvokeAction asset is given the pooled die and the full dice pool before the
            // precision button is handed it.
            InvokeAction invokeAction = SceneKit.Asset<InvokeAction>("Debug/DebugInvokeAction")
                .Set("diceInstance3DPrefab", dicePrefab)
                .Set("dicePool", SceneKit.Asset<PlayerDiceInventoryData>("Player/DicePool"));
            SpawnPrecisionDiceDebugButton precision = SceneKit.Make<RectTransform>("SpawnPrecisionDie", canvas).gameObject.AddComponent<SpawnPrecisionDiceDebugButton>()
                .Set("invokeAction", invokeAction)
                .Set("precisionDebugDie", SceneKit.Asset<Dice>("Debug/PrecisionDebugDie"));
            // The Button is added to the same object as the precision component, so a click calls
            // that component's own method.
            precision.Add<Button>().onClick.AddListener(precision.SpawnPrecisionDiceDebugButtonPressed);

            // Made under root rather than the canvas, the rolling test exists whatever the canvas
            // toggle says; it rolls the same precision die the button spawns, at most 5 times per
            // its rollingCountLimit.
            SceneKit.Make<TestDiceRolling>("TestDiceRolling", root)
                .Set("diceInstancePrefab", dicePrefab)
                .Set("diceSO", SceneKit.Asset<Dice>("Debug/PrecisionDebugDie"))
                .Set("dice3DSpawnPosition", SceneKit.Asset<TransformReference>("Variables/Dice3DSpawnPosition"))
                .Set("actionInstanceData", SceneKit.Asset<ActionInstanceData>("Battle/ActionInstanceData"))
                .Set("zGravityFloatReference", SceneKit.Asset<FloatReference>("Variables/ZGravityFloatReference"))
                .Set("timeToIncreaseGravityFloatReference", SceneKit.Asset<FloatReference>("Variables/TimeToIncreaseGravityFloatReference"))
                .Set("rollingCountLimit", 5);
        }

        // The blessings not yet held, one entry each: choosing one hands it over (the blessings'
        // panel takes it) and takes it off the list.
        static void GainChant(RectTransform canvas)
        {
            RectTransform panel = SceneParts.Rect("GainChantDebugPanel", canvas, false);
            OmenDataEvent onChosen = SceneKit.Asset<OmenDataEvent>("Events/OnDebugOmenRewardChosen");
            PlayerCurrentOmens playerCurrentOmens = SceneKit.Asset<PlayerCurrentOmens>("Player/PlayerCurrentOmens");

            // The scene's blessing icon becomes the entry prefab: a Button and an
            // OmenInstanceDebug are added on the same object, and each click calls
            // OmenInstanceChosen, whose component holds the OnDebugOmenRewardChosen event asset.
            OmenInstance omenInstance = SceneParts.BlessingIcon("OmenInstanceDebug");
            GameObject prefab = omenInstance.gameObject;
            Button button = prefab.AddComponent<Button>();
            OmenInstanceDebug omenInstanceDebug = prefab.AddComponent<OmenInstanceDebug>()
                .Set("playerCurrentOmens", playerCurrentOmens)
                .Set("OnOmenRewardChosen", onChosen)
                .Set("omenInstance", omenInstance);
            button.onClick.AddListener(omenInstanceDebug.OmenInstanceChosen);

            // The panel and each entry share the same PlayerCurrentOmens asset, so both see one
            // list of held blessings.
            GainChantDebugPanel gainChant = panel.gameObject.AddComponent<GainChantDebugPanel>()
                .Set("omensHolder", SceneParts.Rect("Blessings", panel))
                .Set("omensListsList", SceneKit.Asset<OmensListsList>("Lists/OmensListsList"))
                .Set("playerData", SceneKit.Asset<PlayerData>("Player/PlayerData"))
                .Set("omenInstanceDebugPrefab", prefab)
                .Set("playerCurrentOmens", playerCurrentOmens)
                .Set("gameController", SceneParts.GameController);
            SceneParts.MakeButton("Close", panel, null, () => panel.gameObject.SetActive(false));
            // Opening passes two actions in this order: the panel is made active, then Initialize
            // runs.
            SceneParts.MakeButton("GainChant", canvas, null, () => panel.gameObject.SetActive(true), gainChant.Initialize);

            // canvas.parent is root, so this listener follows the same always-present object as
            // the toggles; the debug panel and the blessings' panel both answer the one event.
            UnityOmenDataEvent chosen = SceneParts.Listen<OmenDataListener, UnityOmenDataEvent>(canvas.parent.gameObject, "Events/OnDebugOmenRewardChosen");
            chosen.AddListener(gainChant.OnDebugOmenRewardChosen);
            // FindObjectOfType with true includes inactive objects, so the OmensPanel only needs
            // to exist in the scene when Build runs; if none is found, only the debug panel hears
            // the event.
            OmensPanel omensPanel = Object.FindObjectOfType<OmensPanel>(true);
            if (omensPanel != null) chosen.AddListener(omensPanel.OnDebugOmenRewardChosen);
        }

        // Every die of the current character and of any character, six cards a page; a clicked card
        // puts its die in the bag.
        static void GainDice(RectTransform canvas)
        {
            // Cards come from the scene's shared dice-card pool; the card prefab is registered
            // with it below.
            PoolHandler pool = DiceCards.ScenePool();
            RectTransform panel = SceneParts.Rect("GainDiceDebugPanel", canvas, false);
            panel.gameObject.AddComponent<CanvasGroup>();
            panel.gameObject.AddComponent<FadeCanvasGroup>();
            RectTransform holders = SceneParts.Rect("Cards", panel);
            // Six anchors in a grid of three columns and two rows, 6 apart across and 8 down: for
            // i = 4, x = (4 % 3) * 6 = 6 and y = -(4 / 3) * 8 = -8, the middle of the second row.
            // Six matches dicePreviewAmount.
            for (int i = 0; i < 6; i++)
            {
                SceneKit.Make("CardPosition" + i, holders).transform.localPosition = new Vector3((i % 3) * 6f, -(i / 3) * 8f, 0f);
            }
            GameObject cardPrefab = EngineHost.CreatePrefab("DebugDiceCard");
            cardPrefab.AddComponent<RectTransform>();
            DicePreview card = DiceCards.FillCard(cardPrefab, false);
            // GainDie is the extension at the end of this class: the card finds the
            // GainDiceDebugPanel above it and hands over the die it shows.
            card.Add<Button>().onClick.AddListener(card.GainDie);
            // The prefab is registered only after its Button and listener are in place, so every
            // pooled card carries them.
            pool.AddPool(cardPrefab);

            Button previous = SceneParts.MakeButton("Previous", panel, null);
            Button next = SceneParts.MakeButton("Next", panel, null);
            Button close = SceneParts.MakeButton("Close", panel, null, () => panel.gameObject.SetActive(false));
            // Previous and next are given as GameObjects while back is given as the Button itself.
            GainDiceDebugPanel gainDice = panel.gameObject.AddComponent<GainDiceDebugPanel>()
                .Set("dicePreviewAmount", 6)
                .Set("dicePreviewPrefab", cardPrefab)
                .Set("dicePreviewHolders", holders)
                .Set("poolNameText", SceneKit.Make<TextMeshProUGUI>("PoolName", panel))
                .Set("previousButton", previous.gameObject)
                .Set("backButton", close)
                .Set("nextButton", next.gameObject)
                .Set("pageCounterText", SceneKit.Make<TextMeshProUGUI>("Page", panel))
                .Set("actionDescriptionActionOwnerReference", SceneKit.Asset<GameObjectReference>("Variables/ActionDescriptionActionOwnerReference"))
                .Set("playerData", SceneKit.Asset<PlayerData>("Player/PlayerData"))
                .Set("dicesRewardsListsList", SceneKit.Asset<DicesRewardsListsList>("Lists/DicesRewardsListsList"))
                .Set("diceBagInventoryData", SceneKit.Asset<PlayerDiceInventoryData>("Player/DiceBag"));
            previous.onClick.AddListener(gainDice.GoToPreviousPage);
            next.onClick.AddListener(gainDice.GoToNextPage);
            // Unlike GainChant and ChangeBattle, this opening button gets no SetActive(true)
            // action; only Initialize runs.
            SceneParts.MakeButton("GainDice", canvas, null, gainDice.Initialize);
        }

        // Every battle package but the current one: choosing one goes straight to that battle.
        static void ChangeBattle(RectTransform canvas)
        {
            // The one current-battle asset is handed both to each package entry and to the panel
            // that lists them.
            BattleCorruptedAnimals current = SceneKit.Asset<BattleCorruptedAnimals>("Battle/CurrentBattleCorruptedAnimals");
            AreaEnumsList areas = SceneKit.Asset<AreaEnumsList>("Debug/AreaEnumsList");

            GameObject prefab = EngineHost.CreatePrefab("BattlePackageDebugPanel");
            prefab.AddComponent<RectTransform>();
            Button button = prefab.AddComponent<Button>();
            // Each package entry carries three animal slots, each a CorruptedAnimalDebug drawing
            // through its own SkeletonGraphic.
            CorruptedAnimalDebug[] animals = new CorruptedAnimalDebug[3];
            for (int i = 0; i < animals.Length; i++)
            {
                GameObject animal = SceneKit.Make("CorruptedAnimal" + i, prefab.transform);
                animals[i] = animal.AddComponent<CorruptedAnimalDebug>().Set("skeletonGraphic", animal.AddComponent<Spine.Unity.SkeletonGraphic>());
            }
            // areaEnviromentData is taken once, at build time, from the area list in its order, so
            // its entries line up index by index with areas.AreaEnums.
            BattlePackageDebugPanel package = prefab.AddComponent<BattlePackageDebugPanel>()
                .Set("corruptedAnimals", animals)
                .Set("currentBattleCorruptedAnimals", current)
                .Set("mapHandler", SceneKit.Asset<MapHandler>("Map/MapHandler"))
                .Set("endOfBattleState", SceneKit.Asset<EndOfBattleState>("Battle/States/EndOfBattleState"))
                .Set("diceBagInventoryData", SceneKit.Asset<PlayerDiceInventoryData>("Player/DiceBag"))
                .Set("playerDiceHolder", SceneKit.Asset<PlayerDiceHolder>("Battle/PlayerDiceHolder"))
                .Set("saveSystem", SceneParts.SaveSystem)
                .Set("areaEnumsList", areas)
                .Set("areaEnviromentData", areas.AreaEnums.Select(area => area.AreaEnviromentData).ToList())
                .Set("scenarioText", SceneKit.Make<TextMeshProUGUI>("Scenario", prefab.transform));
            button.onClick.AddListener(package.BattlePackageDebugChosen);

            RectTransform panel = SceneParts.Rect("ChangeBattleDebugPanel", canvas, false);
            RectTransform holder = SceneParts.Rect("BattlePackages", panel);
            ChangeBattleDebugPanel changeBattle = panel.gameObject.AddComponent<ChangeBattleDebugPanel>()
                .Set("battleCorruptedAnimalsList", SceneKit.Asset<BattleCorruptedAnimalsList>("Battle/BattleCorruptedAnimalsList"))
                .Set("battlePackageDebugPanelPrefab", prefab)
                .Set("currentBattleCorruptedAnimals", current)
                .Set("battlePackageDebugPanelHolder", holder)
                .Set("verticalLayoutGroup", holder.gameObject.AddComponent<VerticalLayoutGroup>());
            // Closing runs CloseChangeBattleDebugPanel first, then hides the panel.
            SceneParts.MakeButton("Close", panel, null, changeBattle.CloseChangeBattleDebugPanel, () => panel.gameObject.SetActive(false));
            SceneParts.MakeButton("ChangeBattle", canvas, null, () => panel.gameObject.SetActive(true), changeBattle.Initialize);
        }

        // The map's events by name: choosing one opens it.
        static void Events(RectTransform canvas)
        {
            TMP_Dropdown dropdown = Dropdown("EventsDropdown", canvas);
            EventsPanelDebug events = dropdown.Add<EventsPanelDebug>()
                .Set("eventsDropdown", dropdown)
                .Set("customEventSetupsList", SceneKit.Asset<CustomEventSetupsList>("MapEvents/CustomEventSetupsList"))
                .Set("saveSystem", SceneParts.SaveSystem)
                .Set("mapHandler", SceneKit.Asset<MapHandler>("Map/MapHandler"));
            // A pick in the dropdown hands its option index to EventDropdownValueChanged.
            dropdown.onValueChanged.AddListener(events.EventDropdownValueChanged);
        }

        // The sentinels by name, at the level chosen beside: choosing one joins the player.
        static void Sentinels(RectTransform canvas)
        {
            TMP_Dropdown dropdown = Dropdown("SentinelsDropdown", canvas);
            GainSentinelDebug sentinels = dropdown.Add<GainSentinelDebug>()
                .Set("companionsListsList", SceneKit.Asset<CompanionsListsList>("Lists/CompanionsListsList"))
                .Set("playerData", SceneKit.Asset<PlayerData>("Player/PlayerData"))
                .Set("OnRuntimeCompanionRewardChosen", SceneKit.Asset<RuntimeCompanionEvent>("Events/OnRuntimeCompanionRewardChosen"))
                .Set("companionDropdown", dropdown);
            dropdown.onValueChanged.AddListener(sentinels.SentinelDropdownValueChanged);
            TMP_Dropdown level = Dropdown("SentinelLevelDropdown", canvas);
            // The level dropdown's options are fixed here; a change passes the option index, so
            // "Level 1" arrives as 0 and "Level 3" as 2.
            level.AddOptions(new List<string> { "Level 1", "Level 2", "Level 3" });
            level.onValueChanged.AddListener(sentinels.SentinelLevelDropdownValueChanged);
        }

        /// <summary>
        /// Builds a bare dropdown whose only child is the caption label; no options are added here.
        /// </summary>
        static TMP_Dropdown Dropdown(string name, Transform parent)
        {
            TMP_Dropdown dropdown = SceneParts.Rect(name, parent).gameObject.AddComponent<TMP_Dropdown>();
            dropdown.captionText = SceneKit.Make<TextMeshProUGUI>("Label", dropdown.transform);
            return dropdown;
        }

        // The 3D die the battle part pools.
        static GameObject DicePrefab()
        {
            // Scans every PoolHandler, inactive ones included, reads each one's pooledPrefabs list
            // by field name, and keeps the first prefab with a DiceInstance anywhere beneath it;
            // the battle part's pools must be built before this runs.
            return Object.FindObjectsOfType<PoolHandler>(true)
                .SelectMany(pool => (List<GameObject>)SceneKit.Get(pool, "pooledPrefabs"))
                .FirstOrDefault(prefab => prefab != null && prefab.GetComponentInChildren<DiceInstance>(true) != null);
        }

        // A card of the gain-dice panel clicked: the panel takes its die.
        static void GainDie(this DicePreview card) => card.GetComponentInParent<GainDiceDebugPanel>().OnDiceChosen(card.ShownDie());
    }
}
