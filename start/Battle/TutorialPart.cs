// The battle scene's tutorial and dialogue: the tutorial setup's handler prefab (the
// TutorialHandler with its DialogueHandler, the bell keeper who speaks its lines, the dialogue
// input canvas the player clicks to move them on, the highlight and the purified antiquarian),
// the single enemy's position, the scene objects the handler looks up by name, and the dice
// preview card its dice-preview lesson opens (right click on a die in hand); and Sothis's
// first-battle highlight and tooltip (GameStateManager's prefab).
using Astrea;
using Astrea.BattleActions;
using Astrea.GameStates;
using DG.Tweening;
using GalreNia.Events;
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    public static class TutorialPart
    {
        /// <summary>
        /// Builds the battle scene's tutorial parts in one pass: it places the enemy anchor, makes
        /// sure the named objects exist, and regroups the virtues panel and the enemy prefab's
        /// canvas children. It then equips the pool buttons and the dice preview card, and finally
        /// stores the two tutorial prefabs on their owners. The prefabs are made after the scene
        /// objects, so both sides take the same shared reference and event assets.
        /// </summary>
        public static void Build()
        {
            // Where the tutorial's one enemy stands.
            GameObject singleEnemy = SceneKit.Make("SingleEnemyPosition");
            // The anchor sits four units right of the origin and half a unit up.
            singleEnemy.transform.position = new Vector3(4f, 0.5f, 0f);
            // The handler is given this same SingleEnemyTransformReference asset, so it reads the
            // enemy's place through the shared reference rather than through this object.
            singleEnemy.AddComponent<AssignTransform>().Set("transformReference", SceneKit.Asset<TransformReference>("Variables/SingleEnemyTransformReference"));

            // The objects the handler finds by name and hides until their lesson.
            foreach (string name in new[] { "OptionsFrame", "DiceTrayCanvas", "TurnAndPlaceTextsHolder" })
            {
                // A name that Find already resolves is left alone, so an existing object is never
                // duplicated; only missing ones get an empty RectTransform.
                if (GameObject.Find(name) == null) SceneParts.Rect(name);
            }
            // The virtues panel sits in the player's corruption meter canvas (three levels up).
            Transform virtues = Object.FindObjectOfType<RunesPanel>(true).transform;
            // Passing true to FindObjectOfType also finds a panel on an inactive object. The new
            // canvas is made as a sibling of the panel, under the panel's old parent.
            RectTransform meterCanvas = SceneParts.Rect("PlayerCorruptionMeterCanvas", virtues.parent);
            // With worldPositionStays false the panel keeps its local layout values. It ends up
            // under Frame, which sits under Meter, which sits under the new canvas.
            virtues.SetParent(SceneParts.Rect("Frame", SceneParts.Rect("Meter", meterCanvas)), false);

            // An enemy's gauge and over-corruption action sit in its canvas, its second child
            // (the handler hides the tutorial enemy's over-corruption there until its lesson).
            GameObject enemy = (GameObject)SceneKit.Get(Object.FindObjectOfType<CorruptedAnimalsPopulator>(true), "corruptedAnimalPrefab");
            RectTransform unitCanvas = SceneParts.Rect("UnitCanvas", enemy.transform);
            // Find only searches direct children, so the gauge and the action must be immediate
            // children of the prefab root, or these calls get null.
            enemy.transform.Find("CorruptionGauge").SetParent(unitCanvas, false);
            enemy.transform.Find("OverCorruptionAction").SetParent(unitCanvas, false);
            // Setting the index after both moves keeps it from shifting: taking the gauge and the
            // action out of the root's children could otherwise change the canvas's position.
            unitCanvas.SetSiblingIndex(1);

            // The draw pool and discard buttons, which the dice-preview lesson makes unclickable.
            foreach ((string name, string reference) in new[] { ("DrawPool", "DiceBag"), ("DiscardPool", "DiscardPool") })
            {
                // An object with this name must already exist and be active, or the AddComponent
                // calls below are made on null.
                GameObject button = GameObject.Find(name);
                button.AddComponent<Image>();
                button.AddComponent<ZoomableInstance>();
                // The path is built from the pair's second name. ("DrawPool", "DiceBag") gives
                // Variables/DiceBagButtonZoomableInstanceReference, and ("DiscardPool",
                // "DiscardPool") gives Variables/DiscardPoolButtonZoomableInstanceReference. These
                // are the same assets the handler receives for its two button fields.
                button.AddComponent<AssignZoomableInstance>().Set("zoomableInstanceReference", SceneKit.Asset<ZoomableInstanceReference>($"Variables/{reference}ButtonZoomableInstanceReference"));
            }

            // The card a right-clicked die in hand shows (the dice-preview lesson).
            RectTransform preview = SceneParts.Rect("DicePreviewCanvas");
            // The card's group starts fully transparent, so nothing shows before the first show
            // event.
            preview.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            // The card is built inside this canvas, and the same OnHideDicePreview asset is both
            // stored here and listened to below.
            DicePreviewCanvas previewCanvas = preview.gameObject.AddComponent<DicePreviewCanvas>()
                .Set("dicePreview", DiceCards.MakeCard(preview, "DicePreview", false))
                .Set("fadeCanvasGroup", preview.gameObject.AddComponent<FadeCanvasGroup>())
                .Set("OnHideDicePreviewEvent", SceneKit.Asset<VoidEvent>("Events/OnHideDicePreview"));
            // The DicePreview inside the card starts inactive.
            previewCanvas.GetComponentInChildren<DicePreview>().gameObject.SetActive(false);
            // The show event carries the right-clicked die, which the listener passes on to
            // OnShowDicePreview.
            DiceListener onShow = preview.gameObject.AddComponent<DiceListener>().Set("_GameEvent", SceneKit.Asset<DiceEvent>("Events/OnShowDicePreview"));
            ((UnityDiceEvent)SceneKit.Get(onShow, "_UnityEventResponse")).AddListener(previewCanvas.OnShowDicePreview);
            // The hide side has no payload, so a plain void listener is enough.
            SceneParts.OnVoid(preview.gameObject, "Events/OnHideDicePreview", previewCanvas.OnHideDicePreview);

            // The TutorialSetup asset is also handed back to the handler as its tutorialSetup
            // field, so the setup and the handler each refer to the other.
            SceneKit.Asset<TutorialSetup>("BattleSceneSetups/TutorialSetup").Set("tutorialHandlerPrefab", HandlerPrefab());
            // Passing true to FindObjectOfType means the manager is found even on an inactive
            // object.
            Object.FindObjectOfType<GameStateManager>(true).Set("sothisTutorialHandlerPrefab", SothisTutorialPrefab());
        }

        // Sothis's first battle: a highlight opens on the soul heat gauge, then its tooltip, whose
        // close button starts the battle.
        static GameObject SothisTutorialPrefab()
        {
            // The root holds the handler, a highlight sprite and the tooltip. The tooltip's own
            // button is the only thing that calls back into the handler.
            GameObject root = EngineHost.CreatePrefab("SothisTutorialHandler");
            SothisTutorialHandler tutorial = root.AddComponent<SothisTutorialHandler>();
            RectTransform tooltip = SceneParts.Rect("SothisTutorialTooltip", root.transform, false);
            // Pressing CloseTooltip calls OnCloseTooltipButtonPressed on this handler.
            SceneParts.MakeButton("CloseTooltip", tooltip, null, tutorial.OnCloseTooltipButtonPressed);
            // The highlight reuses the zoom duration and curve assets, the same ones the battle
            // tutorial's highlight uses below.
            tutorial
                .Set("highlightSpriteRenderer", SceneKit.Make<SpriteRenderer>("Highlight", root.transform))
                .Set("highlightDurationReference", SceneKit.Asset<FloatReference>("Variables/ZoomDurationReference"))
                .Set("highlightCurveReference", SceneKit.Asset<AnimationCurveReference>("Variables/ZoomCurveReference"))
                .Set("tooltipGameObject", tooltip.gameObject)
                .Set("tooltipText", SceneKit.Make<TextMeshProUGUI>("Text", tooltip))
                .Set("tooltipID", "SothisTutorial_D");
            return root;
        }

        // The sequences of the tutorial's dialogue, each ended by the handler's step (null: the
        // scene moves it on by itself, e.g. when the dice preview opens).
        static UnityAction[] SequenceEnds(TutorialHandler tutorial) => new UnityAction[]
        {
            tutorial.FirstDialogueSequenceEnded, tutorial.CorruptedAntiquarianEnterSceneAnimation, tutorial.SecondDialogueSequenceEnded,
            tutorial.ThirdDialogueSequenceEnded, tutorial.FourthDialogueSequenceEnded, tutorial.FifthDialogueSequenceEnded,
            tutorial.SixthDialogueSequenceEnded, tutorial.SeventhDialogueSequenceEnded, tutorial.EighthDialogueSequenceEnded,
            tutorial.NinthDialogueSequenceEnded, tutorial.TenthDialogueSequenceEnded, null, tutorial.TwelfthDialogueSequenceEnded,
            tutorial.ThirteenthDialogueSequenceEnded, tutorial.FourteenthDialogueSequenceEnded, tutorial.FifteenthDialogueSequenceEnded,
            tutorial.SixteenthDialogueSequenceEnded, tutorial.SeventeenthDialogueSequenceEnded, tutorial.EighteenthDialogueSequenceEnded,
            tutorial.NineteenthDialogueSequenceEnded,
        };

        /// <summary>
        /// Builds the battle tutorial's prefab. The bell keeper speaks twenty dialogue sequences,
        /// each ending in a handler step. A canvas-wide button moves the lines on, and listeners on
        /// battle events and game-state events call the handler's steps.
        /// </summary>
        static GameObject HandlerPrefab()
        {
            GameObject root = EngineHost.CreatePrefab("TutorialHandler");
            TutorialHandler tutorial = root.AddComponent<TutorialHandler>();
            // The first dialogue plays on its own, one second after the handler starts.
            DialogueHandler dialogueHandler = root.AddComponent<DialogueHandler>()
                .Set("playFirstDialogueOnStart", true)
                .Set("delayToPlayFirstDialogue", 1f);

            // The bell keeper speaks the lines; after the first sequence it walks to Moonie.
            GameObject bellKeeper = SceneParts.Speaker("BellKeeper", root.transform);
            DOTweenAnimation goToMoonie = bellKeeper.AddComponent<DOTweenAnimation>();
            // The walk lasts one second.
            goToMoonie.Set("duration", 1f);
            // The next dialogue is unlocked only when the walk finishes, so it waits for the bell
            // keeper to arrive. The handler receives this tween as
            // bellKeeperDoTweenGoToMooniePosition.
            goToMoonie.onComplete.AddListener(dialogueHandler.UnlockAndPlayNextDialogue);
            // Saiph's warnings during the battles.
            GameObject saiph = SceneParts.Speaker("Saiph", root.transform);
            // The handler holds the same string event asset, so raising it with a text makes Saiph
            // show that line and then hide it.
            SceneParts.OnString(saiph, "Events/OnShowThenHideDialogueCustomizedSaiph", saiph.GetComponent<UnitDialogue>().OnShowThenHideDialogueCustomizedSaiph);

            // The dialogue count follows the action list, so adding an entry there also adds a
            // dialogue asset to load.
            UnityAction[] ends = SequenceEnds(tutorial);
            Dialogue[] dialogues = new Dialogue[ends.Length];
            // Entry i loads Tutorial{i+1:00}. With i = 0 that is Tutorial01, ended by
            // FirstDialogueSequenceEnded; with i = 1 it is Tutorial02, ended by
            // CorruptedAntiquarianEnterSceneAnimation; with i = 11 it is Tutorial12, whose action
            // is null.
            for (int i = 0; i < dialogues.Length; i++)
            {
                // Each dialogue gets its own event, so a listener added for one sequence never
                // fires at the end of another.
                UnityEvent ended = new UnityEvent();
                // For a null action the event is left with no listener, and ending that sequence
                // calls nothing here.
                if (ends[i] != null) ended.AddListener(ends[i]);
                dialogues[i] = new Dialogue()
                    .Set("unitDialogueGetter", bellKeeper.GetComponent<UnitDialogueGetter>())
                    .Set("dialogueData", SceneKit.Asset<DialogueData>($"Tutorial/Dialogue/Tutorial{i + 1:00}"))
                    .Set("hideDialogueBoxOnEnd", true)
                    .Set("endOfDialogueSequence", true)
                    .Set("OnDialogueSequenceEnded", ended);
            }
            // Every dialogue reads from the bell keeper's UnitDialogueGetter, so all twenty
            // sequences are spoken by the bell keeper.
            dialogueHandler.Set("dialogues", dialogues);

            // The dialogue input canvas: a press anywhere moves the lines on.
            RectTransform input = SceneParts.Rect("DialogueInputCanvas", root.transform);
            // The handler is given this canvas as dialogueInputCanvas.
            Canvas inputCanvas = input.gameObject.AddComponent<Canvas>();
            Button next = SceneParts.Rect("DialogueInput", input).gameObject.AddComponent<Button>();
            // Each click calls OnDialogueInputPressed on the same DialogueHandler that owns the
            // sequences above.
            next.onClick.AddListener(dialogueHandler.OnDialogueInputPressed);

            GameObject purified = SceneKit.Make("PurifiedAntiquarian", root.transform, false);
            // The purified antiquarian carries a Spine SkeletonAnimation and is handed to the
            // handler as purifiedAntiquarianGameObject.
            purified.AddComponent<Spine.Unity.SkeletonAnimation>();

            // Several values here are the same assets Build wires into the scene: the enemy anchor
            // reference, the two pool-button references and the Saiph event. Each of the three
            // rune prefabs is built by its own call.
            tutorial
                .Set("highlightSpriteRenderer", SceneKit.Make<SpriteRenderer>("Highlight", root.transform))
                .Set("highlightDurationReference", SceneKit.Asset<FloatReference>("Variables/ZoomDurationReference"))
                .Set("highlightCurveReference", SceneKit.Asset<AnimationCurveReference>("Variables/ZoomCurveReference"))
                .Set("shakePower", 0.3f)
                .Set("shakeDuration", 0.5f)
                .Set("OnScreenShake", SceneKit.Asset<FloatFloatEvent>("Events/OnScreenShake"))
                .Set("playerRunData", SceneKit.Asset<PlayerRunData>("Player/PlayerRunData"))
                .Set("playerTurnTutorial", SceneKit.Asset<PlayerTurnTutorial>("Battle/Turns/PlayerTurnTutorial"))
                .Set("chooseActionTutorialDicePreviewState", SceneKit.Asset<GameState>("Battle/States/ChooseActionStateInspectOnly"))
                .Set("diceBagButtonZoomableInstanceReference", SceneKit.Asset<ZoomableInstanceReference>("Variables/DiceBagButtonZoomableInstanceReference"))
                .Set("discardButtonZoomableInstanceReference", SceneKit.Asset<ZoomableInstanceReference>("Variables/DiscardPoolButtonZoomableInstanceReference"))
                .Set("OnShowThenHideDialogueCustomizedSaiph", SceneKit.Asset<StringEvent>("Events/OnShowThenHideDialogueCustomizedSaiph"))
                .Set("OnHideAllDialogueBoxes", SceneKit.Asset<VoidEvent>("Events/OnHideAllDialogueBoxes"))
                .Set("runesPanelGameObjectReference", SceneKit.Asset<GameObjectReference>("Variables/RunesPanelGameObjectReference"))
                .Set("bellKeeperDoTweenGoToMooniePosition", goToMoonie)
                .Set("bellKeeperUnitDialogue", bellKeeper.GetComponent<UnitDialogue>())
                .Set("corruptedAnimalPositioningAnimation", SceneKit.Asset<CorruptedAnimalPositioningAnimation>("Tutorial/CorruptedAnimalPositioningAnimation"))
                .Set("currentCorruptedAnimals", SceneKit.Asset<CurrentCorruptedAnimals>("Battle/CurrentCorruptedAnimals"))
                .Set("singleEnemyTransformReference", SceneKit.Asset<TransformReference>("Variables/SingleEnemyTransformReference"))
                .Set("bellKeeperDialogueTutorialPlayerLoseGame", SceneKit.Asset<DialogueData>("Tutorial/Dialogue/TutorialPlayerLoseGame"))
                .Set("playerGameObjectReference", SceneKit.Asset<GameObjectReference>("Variables/PlayerGameObjectReference"))
                .Set("purifiedAntiquarianGameObject", purified)
                .Set("drawDicesState", SceneKit.Asset<DrawDicesState>("Battle/States/DrawDicesState"))
                .Set("tutorialSetup", SceneKit.Asset<TutorialSetup>("BattleSceneSetups/TutorialSetup"))
                .Set("saveSystem", SceneParts.SaveSystem)
                .Set("gameController", SceneParts.GameController)
                .Set("meissasSaviorAchievementData", SceneKit.Asset<AchievementData>("Achievements/MeissasSaviorAchievementData"))
                .Set("dialogueHandler", dialogueHandler)
                .Set("dialogueInputCanvas", inputCanvas)
                .Set("runeInstancePurifyEnemyTutorialPrefab", RuneTutorialPrefab("RuneInstancePurifyEnemyTutorial"))
                .Set("runeInstanceDrawTutorialPrefab", RuneTutorialPrefab("RuneInstanceDrawTutorial"))
                .Set("runeInstanceConvertTutorialPrefab", RuneTutorialPrefab("RuneInstanceConvertTutorial"))
                .Set("endTurnButtonZoomableInstanceReference", SceneKit.Asset<ZoomableInstanceReference>("Variables/EndTurnButtonZoomableInstanceReference"))
                .Set("playerCurrentRunes", SceneKit.Asset<PlayerCurrentRunes>("Player/PlayerCurrentRunes"))
                .Set("onDragCanvasReference", SceneKit.Asset<CanvasReference>("Variables/DragCanvasReference"))
                .Set("OnShowThenHideDialogueCustomizedPlayer", SceneKit.Asset<StringEvent>("Events/OnShowThenHideDialogueCustomizedPlayer"));

            // What the handler hears from the battle.
            SceneParts.OnVoid(root, "Events/OnPlayerTurnTutorialStartedSkipPlayerStartTurn", tutorial.OnPlayerTurnTutorialStartedSkipPlayerStartTurn);
            // Each OnVoid call ties a void event asset to one handler method on this root.
            SceneParts.OnVoid(root, "Events/OnTutorialBattleEnded", tutorial.OnTutorialBattleEnded);
            SceneParts.OnVoid(root, "Events/OnCorruptedAntiquarianPurified", tutorial.OnCorruptedAntiquarianPurified);
            SceneParts.OnVoid(root, "Events/OnPlayerLoseAllHeartsOnTutorial", tutorial.OnPlayerLoseAllHeartsOnTutorial);
            SceneParts.OnVoid(root, "Events/OnStartDrawTurn", tutorial.OnStartDrawTurn);
            SceneParts.OnVoid(root, "Events/OnHideDicePreview", tutorial.OnHideDicePreview);
            SceneParts.OnVoid(root, "Events/OnRollDices", tutorial.OnRollDices);
            // The die the show event carries is dropped; the handler only learns that the preview
            // opened.
            DiceListener onShowDicePreview = root.AddComponent<DiceListener>().Set("_GameEvent", SceneKit.Asset<DiceEvent>("Events/OnShowDicePreview"));
            ((UnityDiceEvent)SceneKit.Get(onShowDicePreview, "_UnityEventResponse")).AddListener(_ => tutorial.OnShowDicePreview());
            // The ChooseActionState gets two listeners: one for its start event and one for its
            // end event.
            OnState(root, "ChooseActionState", "OnStateChangeVoid", tutorial.OnStartChooseActionState);
            OnState(root, "ChooseActionState", "OnEndStateEvent", tutorial.OnEndChooseActionState);
            OnState(root, "ActionsQueueState", "OnStateChangeVoid", tutorial.OnStartActionsQueueState);
            OnState(root, "DrawDicesState", "OnStateChangeVoid", tutorial.OnStartDrawDiceState);
            OnState(root, "EndPlayerTurnState", "OnStateChangeVoid", tutorial.OnStartEndPlayerTurnState);
            // This runs only after every component and listener above has been added to the root.
            SceneKit.WirePrefab(root);
            return root;
        }

        // The pointer over a virtue the player is to use.
        static GameObject RuneTutorialPrefab(string name)
        {
            // Each call makes a separate prefab with the given name, so the three rune pointers
            // share no objects.
            GameObject rune = EngineHost.CreatePrefab(name);
            rune.AddComponent<RectTransform>();
            // The outline is the Image on the same object. The animation runs for half a second
            // and waits another half second between loops.
            rune.AddComponent<RuneInstanceTutorial>()
                .Set("runeOutlineShader", rune.AddComponent<Image>())
                .Set("animationDuration", 0.5f)
                .Set("loopDelay", 0.5f);
            return rune;
        }

        /// <summary>
        /// Adds a new VoidListener to owner for each call. The listener's event is read from the
        /// field with the given name on the state asset. For example, ("ChooseActionState",
        /// "OnEndStateEvent") reads the OnEndStateEvent field of Battle/States/ChooseActionState.
        /// The cast throws InvalidCastException if that field holds something other than a
        /// VoidEvent.
        /// </summary>
        static void OnState(GameObject owner, string state, string field, UnityAction response)
        {
            // The event's argument is ignored, so response must take no parameters.
            VoidListener listener = owner.AddComponent<VoidListener>().Set("_GameEvent", (VoidEvent)SceneKit.Get(SceneKit.Asset<GameState>("Battle/States/" + state), field));
            ((UnityVoidEvent)SceneKit.Get(listener, "_UnityEventResponse")).AddListener(_ => response());
        }
    }
}
