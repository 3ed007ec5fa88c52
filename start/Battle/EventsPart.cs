// The battle scene's map events and shrines: the events panel prefab that the button
// events open (EventsPanel with its EventButtons), the shrine prop prefab of the shrine rewards
// (ShrineProp), the handler prefabs of Meissa's battle and of the corrupted chest, and the joystick
// drivers of those choices. The prefabs are set on the data assets that name them, as their fields
// would hold in the editor.
using System.Linq;
using Astrea;
using GalreNia.Events;
using GalreNia.Variables;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Void = GalreNia.Events.Void;

namespace Start
{
    public static class EventsPart
    {
        // Enough choice buttons for the events of the data.
        const int ChoiceButtons = 4;

        public static void Build()
        {
            // The joystick drivers InputManager hands the choices to (SceneKit.Wire sets its fields).
            Transform joystickInputs = SceneKit.Make("EventsJoystickInput").transform;
            SceneKit.Make<EventJoystickInput>("EventJoystickInput", joystickInputs);
            SceneKit.Make<ShrineJoystickInput>("ShrineJoystickInput", joystickInputs);
            SceneKit.Make<MeissaBattleHandlerJoystickInput>("MeissaBattleHandlerJoystickInput", joystickInputs);
            SceneKit.Make<CorruptedChestBattleHandlerJoystickInput>("CorruptedChestBattleHandlerJoystickInput", joystickInputs);

            GameObject eventsPanel = EventsPanelPrefab();
            GameObject meissaBattleHandler = MeissaBattleHandlerPrefab();
            GameObject corruptedChestBattleHandler = CorruptedChestBattleHandlerPrefab();
            foreach (CustomEventSetup customEventSetup in SceneKit.Asset<CustomEventSetupsList>("MapEvents/CustomEventSetupsList").CustomEventSetups)
            {
                if (customEventSetup is ButtonCustomEventSetup) customEventSetup.Set("eventsPanelPrefab", eventsPanel);
                if (customEventSetup is MeissaBattleCustomEventSetup) customEventSetup.Set("meissaBattleHandler", meissaBattleHandler);
                if (customEventSetup is CorruptedChestBattleCustomEventSetup) customEventSetup.Set("corruptedChestBattleHandler", corruptedChestBattleHandler);
            }
            // The forge reward offers its forges on the same panel.
            SceneKit.Asset<ForgeReward>("Rewards/ForgeReward").Set("eventsPanel", eventsPanel);

            // The particles of a heart recovered at an event.
            SceneKit.Asset<GainHeartReward>("MapEvents/Rewards/EventGainHeartReward")
                .Set("recoverHeartParticlesPrefab", EngineHost.CreatePrefab("RecoverHeartParticles").AddComponent<ParticleSystem>().gameObject);

            // The hearts answer the rewards of a choice: a heart gained or sacrificed.
            PlayerHearts playerHearts = Object.FindObjectOfType<PlayerHearts>(true);
            SceneParts.OnVoid(playerHearts.gameObject, "Events/OnPlayerGainHeart", playerHearts.OnPlayerGainHeart);
            SceneParts.OnVoid(playerHearts.gameObject, "Events/OnPlayerSacrificeHeart", playerHearts.OnPlayerSacrificeHeart);

            // The shrine rewards of the map show their prop from the pool. Its prayer line shows at
            // the player's dialogue anchor (made here while the player has none).
            UnitDialogue playerDialogue = Object.FindObjectOfType<PlayerCorruptionStats>(true).GetComponent<UnitDialogue>();
            if (playerDialogue.DialogueBoxPosition == null)
            {
                Transform anchor = SceneKit.Make("DialogueBoxPosition", playerDialogue.transform).transform;
                anchor.localPosition = new Vector3(0f, 2f, 0f);
                playerDialogue.Set("dialogueBoxPosition", anchor);
            }
            // Meissa's battle brings its two enemies in onto the battle's enemy positions.
            GameObject.Find("EnemyPosition1").AddComponent<AssignTransform>().Set("transformReference", SceneKit.Asset<TransformReference>("Variables/FirstEnemyTransformReference"));
            GameObject.Find("EnemyPosition2").AddComponent<AssignTransform>().Set("transformReference", SceneKit.Asset<TransformReference>("Variables/SecondEnemyTransformReference"));

            GameObject shrine = ShrinePropPrefab();
            Object.FindObjectOfType<PoolHandler>(true).AddPool(shrine);
            foreach (ShrineClearingReward shrineClearingReward in SceneKit.Asset<ClearingRewardsList>("Rewards/ClearingRewardsList").ClearingRewards.OfType<ShrineClearingReward>())
            {
                shrineClearingReward.Set("rewardPropPrefab", shrine);
            }
        }

        // The events panel: the event's title, description and picture, and its choice buttons.
        static GameObject EventsPanelPrefab()
        {
            GameObject root = SceneParts.PanelRoot("EventsPanel");
            FadeCanvasGroup fade = root.GetComponent<FadeCanvasGroup>();
            EventsPanel panel = root.AddComponent<EventsPanel>();

            EventSpritesSkeleton picture = SceneParts.Rect("EventPicture", root.transform).gameObject.AddComponent<EventSpritesSkeleton>();
            picture.Set("skeletonGraphic", picture.Add<SkeletonGraphic>());
            TextMeshProUGUI title = SceneKit.Make<TextMeshProUGUI>("Title", root.transform);
            TextMeshProUGUI description = SceneKit.Make<TextMeshProUGUI>("Description", root.transform);
            RectTransform buttons = SceneParts.Rect("Choices", root.transform);
            EventButton[] eventButtons = Enumerable.Range(1, ChoiceButtons).Select(i => Choice("Choice" + i, buttons)).ToArray();

            panel.Set("fadeCanvasGroup", fade)
                .Set("eventTitleText", title)
                .Set("eventDescriptionText", description)
                .Set("eventButtons", eventButtons)
                .Set("buttonsCanvasGroup", buttons.gameObject.AddComponent<CanvasGroup>())
                .Set("eventSpritesSkeleton", picture)
                .Set("leaveEventButtonData", new EventButtonData { ButtonTextID = "Leave", EventAction = SceneKit.Asset<EventAction>("MapEvents/EventActions/LeaveEventShrineAction") });

            // The scene's events the panel answers while it is shown.
            SceneParts.Listen<VoidListener, UnityVoidEvent>(root, "Events/OnAfterRewardFadeInCanvasAndUpdateEventsPanel").AddListener(panel.AfterRewardFadeIn);
            SceneParts.Listen<VoidListener, UnityVoidEvent>(root, "Events/OnSentinelStartingEffectAdded").AddListener(panel.AfterRewardFadeIn);
            SceneParts.Listen<VoidListener, UnityVoidEvent>(root, "Events/OnEnteredMap").AddListener(panel.StoreOnEnteredMap);
            SceneParts.Listen<BoolActionListener, UnityBoolActionEvent>(root, "Events/OnFadeEventsPanelWithAction").AddListener(panel.OnFadeEventsPanelWithAction);
            SceneParts.Listen<BoolActionListener, UnityBoolActionEvent>(root, "Events/OnFadeEventsPanelWithActionIgnoreDisableRewardsAnimation").AddListener(panel.OnFadeEventsPanelWithAction);
            return root;
        }

        // A choice: its text, its result line under it, and the purple background of a transition.
        static EventButton Choice(string name, Transform parent)
        {
            Button button = SceneParts.Rect(name, parent).gameObject.AddComponent<Button>();
            EventButton eventButton = button.Add<EventButton>()
                .Set("button", button)
                .Set("buttonText", SceneKit.Make<TextMeshProUGUI>("Text", button.transform))
                .Set("resultText", SceneKit.Make<TextMeshProUGUI>("Result", button.transform))
                .Set("backgroundPurpleForTransitionIgnoreParentGroups", SceneKit.Make("BackgroundPurple", button.transform, false));
            button.Add<ZoomableInstance>()
                .Set("zoomDurationReference", SceneKit.Asset<FloatReference>("Variables/ZoomDurationReference"))
                .Set("zoomCurveReference", SceneKit.Asset<AnimationCurveReference>("Variables/ZoomCurveReference"))
                .Set("zoomScale", 1.1f);
            button.onClick.AddListener(eventButton.EventButtonPressed);
            return eventButton;
        }

        // The shrine: a prayer line over the player with the shrine's choices in it.
        static GameObject ShrinePropPrefab()
        {
            GameObject root = EngineHost.CreatePrefab("ShrineProp");
            ShrineProp shrine = root.AddComponent<ShrineProp>();
            DialogueBox dialogueBox = DialogueBoxOf(root.transform, out Transform holder);
            RectTransform buttons = SceneParts.Rect("Choices", holder);
            shrine.Set("eventButtons", Enumerable.Range(1, ChoiceButtons).Select(i => Choice("Choice" + i, buttons)).ToArray())
                .Set("dialogueBox", dialogueBox)
                .Set("delayToShowDialogueBox", 0.5f)
                .Set("shrineProp", true)
                .Set("delayToPlayShrineSFXLoopSFXEventInstance", 0.5f)
                .Set("playerGameObjectReference", SceneKit.Asset<GameObjectReference>("Variables/PlayerGameObjectReference"))
                .Set("OnHideHeartIcon", SceneKit.Asset<VoidEvent>("Events/OnHideHeartIcon"))
                .Set("OnPlayShrineBGM", SceneKit.Asset<VoidEvent>("Events/OnPlayShrineBGM"));
            SceneParts.Listen<VoidListener, UnityVoidEvent>(root, "Events/OnEnteredMap").AddListener(shrine.GoToMap);
            return root;
        }

        // Meissa's event: Meissa's lines around the battle, the player's help-or-leave choice in a
        // dialogue box, the purified Antiquarian shown after the battle, and the dialogue input
        // the cutscene blocks with.
        static GameObject MeissaBattleHandlerPrefab()
        {
            GameObject root = EngineHost.CreatePrefab("MeissaBattleHandler");
            MeissaBattleHandler handler = root.AddComponent<MeissaBattleHandler>();
            DialogueBox dialogueBox = DialogueBoxOf(root.transform, out Transform holder);
            RectTransform buttons = SceneParts.Rect("Choices", holder);
            Button help = SceneParts.MakeButton("HelpMeissa", buttons, "MeissaBattle_Help", handler.HelpMeissaButtonPressed);
            Button leave = SceneParts.MakeButton("Leave", buttons, "MeissaBattle_Leave", handler.LeaveButtonPressed);
            EventButton[] eventButtons = new[] { help, leave }.Select(b => b.Add<EventButton>().Set("button", b).Set("buttonText", b.GetComponent<TextMeshProUGUI>())).ToArray();
            foreach (EventButton eventButton in eventButtons)
            {
                eventButton.Add<ZoomableInstance>()
                    .Set("zoomDurationReference", SceneKit.Asset<FloatReference>("Variables/ZoomDurationReference"))
                    .Set("zoomCurveReference", SceneKit.Asset<AnimationCurveReference>("Variables/ZoomCurveReference"))
                    .Set("zoomScale", 1.1f);
            }

            GameObject purifiedAntiquarian = SceneKit.Make("PurifiedAntiquarian", root.transform, false);
            purifiedAntiquarian.AddComponent<SkeletonAnimation>();
            Canvas dialogueInputCanvas = SceneParts.Rect("DialogueInput", root.transform).gameObject.AddComponent<Canvas>();
            Button dialogueInput = dialogueInputCanvas.Add<Button>();
            DialogueHandler dialogueHandler = root.AddComponent<DialogueHandler>();
            dialogueInput.onClick.AddListener(dialogueHandler.OnDialogueInputPressed);

            // Meissa speaks every sequence; each ends with the handler's next step.
            GameObject meissa = SceneKit.Make("Meissa", root.transform);
            meissa.AddComponent<UnitDialogue>()
                .Set("enableDialogueBoxGameObject", true)
                .Set("dialogueBoxGameObject", DialogueBoxOf(meissa.transform, out _));
            meissa.AddComponent<SelfTransformUnitDialogueGetter>();
            dialogueHandler.Set("dialogues", new[] { Lines(meissa, "MeissaBattle1", handler.FirstDialogueSequenceEnded), Lines(meissa, "MeissaBattle2", handler.SecondDialogueSequenceEnded) });

            handler.Set("dialogueBox", dialogueBox)
                .Set("eventButtons", eventButtons)
                .Set("purifiedAntiquarianGameObject", purifiedAntiquarian)
                .Set("dialogueHandler", dialogueHandler)
                .Set("dialogueInputCanvas", dialogueInputCanvas)
                .Set("currentBattle", SceneKit.Asset<BattleCorruptedAnimals>("Battle/CurrentBattleCorruptedAnimals"))
                .Set("meissaBattleBattleCorruptedAnimals", SceneKit.Asset<BattleCorruptedAnimals>("BattlePackages/MeissaBattle"))
                .Set("playerPurifiedMeissaVictoryDialogue", new[] { Lines(meissa, "MeissaBattlePlayerPurifiedMeissa", handler.ThirdDialogueSequenceEndedPlayerPurifiedMeissa) })
                .Set("meissaOrSaiphPurifiedMeissaVictoryDialogue", new[] { Lines(meissa, "MeissaBattleMeissaOrSaiphPurifiedMeissa", handler.ThirdDialogueSequenceEndedPlayerNonPurifiedMeissa) })
                .Set("playerLeaveDialogue", new[] { Lines(meissa, "MeissaBattlePlayerLeave", handler.ThirdDialogueSequenceEndedLeaveButton) });
            SceneParts.Listen<VoidListener, UnityVoidEvent>(root, "Events/OnEnteredMap").AddListener(handler.EnteredMap);
            SceneParts.OnVoid(root, "Events/OnCorruptedAntiquarianPurified", handler.OnCorruptedAntiquarianPurified);
            SceneParts.OnBool(root, "Events/OnMeissaPurifiedByPlayer", handler.OnMeissaPurifiedByPlayer);
            SceneParts.OnVoid(root, "Events/OnMeissaBattleEnded", handler.OnMeissaBattleEnded);
            SceneKit.WirePrefab(root);
            return root;
        }

        // The corrupted chest: the open-or-leave choice over the closed chest (a chest prop of the
        // pool), the chest's corrupted animals and the chest's reward once they are purified.
        static GameObject CorruptedChestBattleHandlerPrefab()
        {
            GameObject root = EngineHost.CreatePrefab("CorruptedChestBattleHandler");
            root.AddComponent<RectTransform>();
            CorruptedChestBattleHandler handler = root.AddComponent<CorruptedChestBattleHandler>();
            Button open = SceneParts.Zoomable<ZoomableInstance>("OpenChest", root.transform, "CorruptedChest_Open", handler.OpenChestButtonPressed).GetComponent<Button>();
            Button leave = SceneParts.Zoomable<ZoomableInstance>("Leave", root.transform, "CorruptedChest_Leave", handler.LeaveButtonPressed).GetComponent<Button>();
            EventButton[] eventButtons = new[] { open, leave }.Select(b => b.Add<EventButton>().Set("button", b).Set("buttonText", b.GetComponent<TextMeshProUGUI>())).ToArray();
            GameObject chest = ChestPropPrefab();
            Object.FindObjectOfType<PoolHandler>(true).AddPool(chest);
            handler.Set("eventButtons", eventButtons)
                .Set("chestRewardPropPrefab", chest)
                .Set("corruptedChestBattleCorruptedAnimals", SceneKit.Asset<BattleCorruptedAnimals>("BattlePackages/CorruptedChest"))
                .Set("corruptedChestVictoryClearingReward", SceneKit.Asset<ClearingReward>("Rewards/ChestReward"));
            SceneParts.Listen<VoidListener, UnityVoidEvent>(root, "Events/OnEnteredMap").AddListener(handler.EnteredMap);
            SceneParts.Listen<VoidListener, UnityVoidEvent>(root, "Events/OnCorruptedChestPurified").AddListener(handler.ChestPurified);
            SceneKit.WirePrefab(root);
            return root;
        }

        // A chest: its skeleton with the opening animation, where a normal and a golden chest
        // stand, and its shadow. A chest left closed goes back to the pool when the map shows.
        static GameObject ChestPropPrefab()
        {
            GameObject root = EngineHost.CreatePrefab("ChestRewardProp");
            SkeletonAnimation skeleton = SceneKit.Make<SkeletonAnimation>("Chest", root.transform);
            ChestRewardProp chest = root.AddComponent<ChestRewardProp>()
                .Set("animationName", "Open")
                .Set("skeletonAnimation", skeleton)
                .Set("skeletonMeshRenderer", skeleton.Add<MeshRenderer>())
                .Set("normalChestsPositioning", SceneKit.Make("NormalChestPosition", root.transform).transform)
                .Set("goldenChestPositioning", SceneKit.Make("GoldenChestPosition", root.transform).transform)
                .Set("shadow", SceneKit.Make("Shadow", root.transform));
            SceneParts.Listen<VoidListener, UnityVoidEvent>(root, "Events/OnEnteredMap").AddListener(chest.StoreOnEnteredMap);
            return root;
        }

        // A speaker's lines (data/MapEvents/Dialogue) that end a sequence with the given step.
        static Dialogue Lines(GameObject speaker, string dialogueData, UnityAction ended)
        {
            UnityEvent onEnded = new UnityEvent();
            onEnded.AddListener(ended);
            return new Dialogue()
                .Set("unitDialogueGetter", speaker.GetComponent<UnitDialogueGetter>())
                .Set("dialogueData", SceneKit.Asset<DialogueData>("MapEvents/Dialogue/" + dialogueData))
                .Set("endOfDialogueSequence", true)
                .Set("OnDialogueSequenceEnded", onEnded);
        }

        // A dialogue box over a unit: its frames and the typed line.
        static DialogueBox DialogueBoxOf(Transform parent, out Transform holder)
        {
            DialogueBox box = SceneParts.DialogueBox(SceneParts.Rect("DialogueBox", parent, false).gameObject);
            holder = box.transform.Find("Holder");
            return box;
        }

        // The responses a scene wires to a listener's void event: the component's method, without
        // the event's empty argument.
        static void AfterRewardFadeIn(this EventsPanel panel, Void _) => panel.OnAfterRewardFadeInCanvasAndUpdateEventsPanel();
        static void StoreOnEnteredMap(this EventsPanel panel, Void _) => panel.StoreWhenEnteredMap();
        static void GoToMap(this ShrineProp shrine, Void _) => shrine.OnGoToMap();
        static void EnteredMap(this MeissaBattleHandler handler, Void _) => handler.OnEnteredMap();
        static void EnteredMap(this CorruptedChestBattleHandler handler, Void _) => handler.OnEnteredMap();
        static void ChestPurified(this CorruptedChestBattleHandler handler, Void _) => handler.OnCorruptedChestPurified();
        static void StoreOnEnteredMap(this ChestRewardProp chest, Void _) => chest.OnEnteredMap();
    }
}
