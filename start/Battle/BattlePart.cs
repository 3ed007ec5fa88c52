// The battle scene's battle: the state machine (GameStateManager with the state
// assets, TurnManager with the turn assets), BattleHandler and the dice handlers, the player and
// the enemies, the pooled prefabs (3D dice, enemies, feedbacks), the dice holders and the battle
// HUD (end turn, cast and cancel buttons, virtues panel with the corruption gauge, hearts,
// sentinels, blessings), and Orion's astrarium with its orbs.
using System.Collections.Generic;
using System.Linq;
using Astrea;
using Astrea.BattleActions;
using Astrea.GameStates;
using Astrea.UI.FeedbackTexts;
using GalreNia.Events;
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using OrionAstrarium = Astrea.Orion.OrionAstrarium.OrionAstrarium;

namespace Start
{
    /// <summary>
    /// Builds the battle scene in code. Scene objects are made with SceneKit and SceneParts,
    /// serialized fields are set by name with Set, and event assets are wired to responses through
    /// listener components. All state is static: Build fills the prefab fields and the pool list,
    /// and the helpers that build units and dice read them, so the order of calls in Build decides
    /// what each helper finds.
    /// </summary>
    public static class BattlePart
    {
        // The six faces of a die sit at unit offsets on the three axes, in the order of
        // PlayerDiceManager's face rotations (each turns its face towards the camera, at -Z).
        static readonly Vector3[] FacePositions = { Vector3.back, Vector3.forward, Vector3.up, Vector3.down, Vector3.left, Vector3.right };

        // The pooled prefabs, made once per build.
        static GameObject dice3D, trail, effectInstance, effectFeedback, purifyCorruptFeedback, diceRolledVFX;
        /// <summary>
        /// The PoolHandler receives this same list, so prefabs appended after it is set still reach
        /// the pool. Pooled needs Build to have created the list first.
        /// </summary>
        static List<GameObject> pooled;

        /// <summary>
        /// The order of calls matters. The pool list must exist before anything is pooled, the
        /// prefab fields must be filled before the units that read them, and the virtues panel must
        /// exist before the hearts that look it up. The state machine's currentState starts as the
        /// NoInteractionState asset, which is the same asset it holds as noInteractionState.
        /// </summary>
        public static void Build()
        {
            Cameras();

            // The pool wakes after the build and registers then the prefabs the parts listed.
            pooled = new List<GameObject>();
            // The pool is made inactive so its fields are set before Unity runs its Awake, which
            // happens only once the object is activated below. Player, Sentinels and Virtues use
            // the same pattern.
            GameObject pool = SceneKit.Make("PoolHandler", null, false);
            PoolHandler poolHandler = pool.AddComponent<PoolHandler>().Set("pooledPrefabs", pooled);
            pool.SetActive(true);
            // DiceCards receives the pool handler only after the handler's list is set and the
            // pool is active.
            DiceCards.MakeTooltipSystems(poolHandler);
            // The prefab fields are filled in dependency order. DicePrefab reads diceRolledVFX and
            // trail, so both come before dice3D. EnemyPrefab reads dice3D and the three feedback
            // prefabs, so it comes after all of them.
            diceRolledVFX = Pooled(Prefab<ParticleSystem>("DiceRolledVFX").gameObject);
            trail = Pooled(TrailPrefab());
            effectInstance = Pooled(EffectInstancePrefab());
            effectFeedback = Pooled(EffectFeedbackPrefab());
            purifyCorruptFeedback = Pooled(FeedbackTextPrefab());
            dice3D = Pooled(DicePrefab());
            // The enemy prefab itself is not pooled; the CorruptedAnimalsPopulator receives it
            // below. Its over-corruption feedback is pooled from inside EnemyPrefab.
            GameObject enemy = EnemyPrefab();
            // DrawDicesState spawns the same die prefab that enemies and sentinels get.
            State<DrawDicesState>("DrawDicesState").Set("diceInstance3DPrefab", dice3D);
            // Icons fills only sprites that are still null, so building again keeps the sprites
            // set by the first build.
            Icons();
            // The victory panel is pooled here, and VictoryPanelPrefab pools its own reward
            // holder.
            State<EndOfBattleState>("EndOfBattleState").Set("battleVictoryPrefab", Pooled(VictoryPanelPrefab()));

            // The SFX, VFX and cursor handlers are made without any fields set here.
            SceneKit.Make<SFXHandler>("SFXHandler");
            SceneKit.Make<GalreNia.VFXHandler>("VFXHandler");
            SceneKit.Make<CursorHandler>("CursorHandler");
            // The gameplay settings changed in the pause menu's settings apply at once.
            GameplayHandler gameplay = SceneKit.Make<GameplayHandler>("GameplayHandler");
            // Both listeners sit on the GameplayHandler's own object and forward the event's value
            // to it, as OnFloat below does for floats.
            SceneParts.OnInt(gameplay.gameObject, "Events/OnBattleSpeedChanged", gameplay.OnBattleSpeedChanged);
            SceneParts.OnBool(gameplay.gameObject, "Events/OnDisableRewardAnimationsToggle", gameplay.OnDisableRewardAnimationsToggle);

            // The dice table: where dice are spawned, lined up and discarded to.
            Transform table = SceneKit.Make("DiceTable").transform;
            // Positions are world coordinates set through transform.position. Dice spawn at y = -6
            // and line up from (-2, -3). The draw pool button sits at (-8, -5), and the discard
            // pool button and discard spawn share (8, -5), mirrored across x = 0.
            Position("Dice3DSpawnPosition", table, new Vector3(0f, -6f, 0f));
            Position("Dice3DOrderPosition", table, new Vector3(-2f, -3f, 0f));
            Position("Dice3DDiscardSpawnPosition", table, new Vector3(8f, -5f, 0f));
            Position("DrawPoolButtonTransformReference", table, new Vector3(-8f, -5f, 0f));
            Position("DiscardPoolButtonTransformReference", table, new Vector3(8f, -5f, 0f));
            Position("BattleActionCastDicePlacementTransformReference", table, new Vector3(0f, 0f, 0f));
            // The cast placement and the feedback canvas both sit at the world origin.
            Position("PurifyCorruptFeedbackCanvasTransformReference", table, Vector3.zero);

            // The state machine and the battle's handlers.
            SceneKit.Make<GameStateManager>("GameStateManager")
                .Set("chooseActionState", State<ChooseActionState>("ChooseActionState"))
                .Set("actionsQueueState", State<ActionsQueueState>("ActionsQueueState"))
                .Set("drawDiceState", State<DrawDicesState>("DrawDicesState"))
                .Set("initializeBattleState", State<InitializeBattleState>("InitializeBattleState"))
                .Set("startPlayerTurnState", State<StartPlayerTurnState>("StartPlayerTurnState"))
                .Set("rerollingDiceState", State<RerollingDiceState>("RerollingDiceState"))
                .Set("diceTargetCastState", State<GameState>("DiceTargetCastState"))
                .Set("chooseDiceState", State<GameState>("ChooseDiceState"))
                .Set("chooseDiceOnPoolState", State<GameState>("ChooseDiceOnPoolState"))
                .Set("choosePlayerDiceState", State<GameState>("ChoosePlayerDiceState"))
                .Set("chooseEnemyDiceState", State<GameState>("ChooseEnemyDiceState"))
                .Set("endPlayerTurnState", State<EndPlayerTurnState>("EndPlayerTurnState"))
                .Set("precisionActionState", State<GameState>("PrecisionActionState"))
                .Set("endOfAllTurnState", State<EndOfAllTurnState>("EndOfAllTurnState"))
                .Set("deathState", State<GameState>("DeathState"))
                .Set("noInteractionState", State<GameState>("NoInteractionState"))
                .Set("chooseActionStateInspectOnly", State<ChooseActionStateInspectOnly>("ChooseActionStateInspectOnly"))
                .Set("endOfBattleState", State<EndOfBattleState>("EndOfBattleState"))
                .Set("playerRewardState", State<GameState>("PlayerRewardState"))
                .Set("mapState", State<MapState>("MapState"))
                .Set("playerUnlockablesState", State<GameState>("PlayerUnlockablesState"))
                .Set("corruptPlayerState", State<CorruptPlayerState>("CorruptPlayerState"))
                .Set("currentState", State<GameState>("NoInteractionState"));
            // TurnManager gets the four turn assets in this order: draw, player, enemy, end of all
            // turns. Like the states, they are shared assets loaded by path, so every reference to
            // a turn points to the same object.
            SceneKit.Make<TurnManager>("TurnManager")
                .Set("turns", new Turn[] { Turn<DrawTurn>("DrawTurn"), Turn<PlayerTurn>("PlayerTurn"), Turn<EnemyTurn>("EnemyTurn"), Turn<EndOfAllTurn>("EndOfAllTurn") });
            // BattleHandler's allDiceBag is Player/DicePool. This is a separate asset from the
            // Player/DiceBag draw pool and the Player/Discard pool that the discarding handler
            // uses.
            SceneKit.Make<BattleHandler>("BattleHandler")
                .Set("allDiceBag", SceneKit.Asset<PlayerDiceInventoryData>("Player/DicePool"));
            // PlayerDiceManager gets only its diceXRotation of 20.
            SceneKit.Make<PlayerDiceManager>("PlayerDiceManager")
                .Set("diceXRotation", 20f);
            // Discarded dice move over 0.3 s and scale over 0.2 s. The height curve has no keys,
            // and Unity evaluates a curve without keys to 0 at every time.
            DiceDiscardingHandler discarding = SceneKit.Make<DiceDiscardingHandler>("DiceDiscardingHandler")
                .Set("playerDiceDiscardPool", SceneKit.Asset<PlayerDiceInventoryData>("Player/Discard"))
                .Set("playerDrawPool", SceneKit.Asset<PlayerDiceInventoryData>("Player/DiceBag"))
                .Set("discardAnimCurve", Linear())
                .Set("discardAnimDuration", 0.3f)
                .Set("discardAnimHeightCurve", new AnimationCurve())
                .Set("scaleCurve", Linear())
                .Set("scaleDuration", 0.2f);
            // Each OnDiceList call adds its own listener component, so the three events reach the
            // handler independently: used dice, used dice without exhaust, and used dice without
            // exhaust at the end of the turn.
            OnDiceList(discarding.gameObject, "Events/OnDiscardUsedDices", discarding.OnDiscardUsedDices);
            OnDiceList(discarding.gameObject, "Events/OnDiscardUsedDicesWithoutExhaust", discarding.OnDiscardUsedDicesWithoutExhaust);
            OnDiceList(discarding.gameObject, "Events/OnDiscardUsedDicesWithoutExhaustEndOfTurn", discarding.OnDiscardUsedDicesWithoutExhaustEndOfTurn);
            // FindObjectOfType with true also finds an inactive InputManager. The build does not
            // create one, so one must already be in the scene, and the chained Set calls need it.
            InputManager inputManager = Object.FindObjectOfType<InputManager>(true);
            // The runes panel reference given here is the same asset that Virtues fills later in
            // Build. chooseDiceActionInstanceReference is the single action reference also shared
            // by the cast and cancel buttons, the dice slots and every die.
            inputManager
                .Set("mouseHoldTimeInSeconds", 0.1f)
                .Set("dicePositioningFactorJoystick", 1.1f)
                .Set("noTargetSelectionCastStateMouseRange", 1f)
                .Set("chooseDiceActionInstanceReference", SceneKit.Asset<ActionInstanceReference>("Variables/ActionInstanceReference"))
                .Set("runesPanelReference", SceneKit.Asset<GameObjectReference>("Variables/RunesPanelGameObjectReference"));

            // The player (with Orion's orbs when he plays), and the enemies the battle populates on
            // the enemy positions.
            Player();
            // Astrarium builds a prefab, not a scene object; it reaches the battle only through
            // the Orion character asset.
            Astrarium();
            Transform enemies = SceneKit.Make("Enemies").transform;
            SceneKit.Make<CorruptedAnimalsPopulator>("CorruptedAnimalsPopulator", enemies)
                .Set("corruptedAnimalPrefab", enemy)
                .Set("enemyPositions", new[] { SceneKit.Make("EnemyPosition1", enemies).transform, SceneKit.Make("EnemyPosition2", enemies).transform });
            // GetChild relies on creation order under Enemies: the populator is child 0, and the
            // two positions are children 1 and 2. The positions are placed at x = 3 and x = 6, at
            // the player's height of 0.5.
            enemies.GetChild(1).position = new Vector3(3f, 0.5f, 0f);
            enemies.GetChild(2).position = new Vector3(6f, 0.5f, 0f);
            // The listener sits on the populator's object, which is child 0, and the populator
            // itself is found again with GetComponentInChildren.
            SceneParts.OnVoid(enemies.GetChild(0).gameObject, "Events/OnPopulateEnemies", enemies.GetComponentInChildren<CorruptedAnimalsPopulator>().OnPopulateEnemies);

            // Sentinels and the HUD come last, because both use the feedback prefabs, dice3D and
            // the pool list, which are filled above.
            Sentinels();
            Hud();
        }

        // ---- Scene objects ----

        static void Player()
        {
            // The player is made inactive and activated only at the end, so every component's
            // fields and listeners are set before any of them wakes.
            GameObject player = SceneKit.Make("Player", null, false);
            // World position (-5, 0.5), to the left of the enemies at x = 3 and 6 and to the right
            // of the sentinel slots at x = -7.
            player.transform.position = new Vector3(-5f, 0.5f, 0f);
            player.AddComponent<AssignGameObject>().gameObjectReference = SceneKit.Asset<GameObjectReference>("Variables/PlayerGameObjectReference");
            player.AddComponent<PlayerCorruptionStats>();
            player.AddComponent<PlayerEffects>()
                .Set("effectsHolder", EffectsHolder(player.transform))
                .Set("runesPanelReference", SceneKit.Asset<GameObjectReference>("Variables/RunesPanelGameObjectReference"));
            // UnitEffectsJoystickInput, UnitFeedbackHandler and UnitDialogue are the same
            // components that the enemy and sentinel prefabs add.
            player.AddComponent<UnitEffectsJoystickInput>();
            player.AddComponent<PlayerSpriteControl>().Set("lightSprite", Light(player.transform));
            player.AddComponent<UnitFeedbackHandler>();
            player.AddComponent<UnitDialogue>();
            Target(player.transform, "Player");
            // UnitPrefabs and UnitListeners look up the stats, effects and feedback components
            // added above, so they must run after them.
            UnitPrefabs(player);
            UnitListeners(player);
            PlayerSpriteControl sprite = player.GetComponent<PlayerSpriteControl>();
            // The corruption reset and the three sprite animations each get their own listener on
            // the player's object.
            SceneParts.OnVoid(player, "Events/OnResetPlayerCurrentCorruption", player.GetComponent<PlayerCorruptionStats>().OnResetPlayerCurrentCorruption);
            SceneParts.OnVoid(player, "Events/OnPlayerLoseHeartAnimation", sprite.OnPlayerLoseHeartAnimation);
            SceneParts.OnVoid(player, "Events/OnPlayerCompletelyCorruptedAnimation", sprite.OnPlayerCompletelyCorruptedAnimation);
            SceneParts.OnVoid(player, "Events/OnLoseHeartPrevented", sprite.OnLoseHeartPrevented);
            player.SetActive(true);
        }

        // Orion's astrarium, his character's starting prefab (set up over the player when the
        // battle starts): four orbs on a ring, the active one at the front right; Conjure casts
        // it, Move Orbs turns the ring (each orb cast as it comes to the front), and the active
        // orb acts at the start and end of the player's turn. Hovered, an orb describes itself.
        static void Astrarium()
        {
            GameObject root = EngineHost.CreatePrefab("Astrarium");
            // The root carries the joystick input for Orion's unit detail, and the astrarium is
            // also given that input as orionUnitDetailJoystickInput.
            root.AddComponent<OrionUnitDetailJoystickInput>();
            GameObject ring = SceneKit.Make("OrionAstrarium", root.transform);
            Transform center = SceneKit.Make("Center", ring.transform).transform;
            // The ring's center sits 3 units above the root, and the orbs are placed around it
            // with radiusX 2 and radiusY 1.
            center.localPosition = new Vector3(0f, 3f, 0f);
            // The same name list builds the orb instances and loads the StarAbility assets, so
            // index i in starAbilityInstances and in starAbilities is the same orb. For example,
            // index 0 is CosmicOrb and index 3 is HaloOrb.
            string[] orbNames = { "CosmicOrb", "DevotionOrb", "KarmicOrb", "HaloOrb" };
            StarAbilityInstance[] orbs = orbNames.Select(name =>
            {
                GameObject orb = SceneKit.Make(name, ring.transform);
                Image star = SceneKit.Make<Image>("Star", orb.transform);
                // Each orb's star gets a material instance of its own, named Orb.
                star.material = new Material((Shader)null) { name = "Orb" };
                return DiceCards.Zoomable<StarAbilityInstance>(orb, true)
                    .Set("starImage", star)
                    .Set("defaultVFXPrefab", Vfx("OrbVFX"))
                    .Set("blinkDuration", 0.2f)
                    .Set("blinkCurve", Linear())
                    .Set("punchScaleAmount", 0.2f)
                    .Set("punchDuration", 0.2f);
            }).ToArray();
            // The runic circle prefab is made here but not pooled.
            GameObject runicCircle = Prefab<SpriteRenderer>("OrionRunicCircle").gameObject;
            // Orbs at the back use scale 0.7 and depth 0.5, and orbs at the front use scale 1 and
            // depth -0.5. The movement between slots lasts 0.3 s on a linear curve.
            OrionAstrarium astrarium = ring.AddComponent<OrionAstrarium>()
                .Set("starAbilities", orbNames.Select(name => SceneKit.Asset<StarAbility>("Battle/Orion/" + name)).ToList())
                .Set("starAbilityMovementDuration", 0.3f)
                .Set("starAbilityMovementCurve", Linear())
                .Set("starAbilityOnBackScale", 0.7f)
                .Set("starAbilityOnBackDepth", 0.5f)
                .Set("starAbilityOnFrontScale", 1f)
                .Set("starAbilityOnFrontDepth", -0.5f)
                // The ring's slots clockwise from the active one (0 is straight up): front right,
                // back right, back left, front left.
                .Set("startAbilityAngles", new[] { 135, 45, -45, -135 })
                .Set("centerTransform", center)
                .Set("radiusX", 2f)
                .Set("radiusY", 1f)
                .Set("starAbilityInstances", orbs)
                .Set("starAbilityReference", SceneKit.Asset<StarAbilityReference>("Battle/Orion/ActiveStarAbilityReference"))
                .Set("playerDiceHolder", SceneKit.Asset<PlayerDiceHolder>("Battle/PlayerDiceHolder"))
                .Set("orionOmensHandler", SceneKit.Asset<OrionOmensHandler>("Battle/Omens/OrionOmensHandler"))
                .Set("mapHandler", SceneKit.Asset<MapHandler>("Map/MapHandler"))
                .Set("currentCorruptedAnimals", SceneKit.Asset<CurrentCorruptedAnimals>("Battle/CurrentCorruptedAnimals"))
                .Set("orionRunicCirclePrefab", runicCircle)
                .Set("orionUnitDetailJoystickInput", root.GetComponent<OrionUnitDetailJoystickInput>())
                .Set("theworldgoesroundAchievementData", SceneKit.Asset<AchievementData>("Achievements/TheWorldGoesRound"))
                .Set("activeStarIndexIntReference", SceneKit.Asset<IntReference>("Variables/ActiveStarIndexIntReference"));
            // All five listeners sit on the ring, the object that holds the OrionAstrarium.
            SceneParts.OnInt(ring, "Events/OnActivateStarAbility", astrarium.OnActivateStarAbility);
            SceneParts.OnInt(ring, "Events/OnMoveOrbs", astrarium.OnMoveOrbs);
            SceneParts.OnVoid(ring, "Events/OnInitializeOrionOrbs", astrarium.OnInitializeOrionOrbs);
            SceneParts.OnVoid(ring, "Events/OnStartPlayerTurn", astrarium.OnStartPlayerTurn);
            SceneParts.OnVoid(ring, "Events/OnEndPlayerTurn", astrarium.OnEndPlayerTurn);
            SceneKit.WirePrefab(root);
            // The Orion asset itself is changed at build time: its starting prefab becomes this
            // root, and the starting prefab is enabled.
            Character orion = SceneKit.Asset<Character>("Characters/Orion");
            orion.EnableStartingPrefab = true;
            orion.StartingPrefab = root;
        }

        // The sentinels' slots beside the player; the run's sentinels are spawned there when the
        // battle scene starts.
        static void Sentinels()
        {
            // Made inactive like the player, and activated once the CompanionPanel has its holders
            // and its prefab.
            Transform panel = SceneKit.Make("Sentinels", null, false).transform;
            panel.gameObject.AddComponent<AssignGameObject>().gameObjectReference = SceneKit.Asset<GameObjectReference>("Variables/CompanionPanelGameObjectReference");
            List<Transform> holders = new List<Transform>
            {
                SceneKit.Make("SentinelSlot1", panel).transform,
                SceneKit.Make("SentinelSlot2", panel).transform,
            };
            // Both slots sit at x = -7, to the left of the player at -5: one below at y = -1 and
            // one above at y = 2.
            holders[0].position = new Vector3(-7f, -1f, 0f);
            holders[1].position = new Vector3(-7f, 2f, 0f);
            // The sentinel prefab goes straight to the panel and is not pooled.
            CompanionPanel companionPanel = panel.gameObject.AddComponent<CompanionPanel>()
                .Set("companionHolders", holders)
                .Set("companionPrefab", SentinelPrefab());
            SceneParts.OnVoid(panel.gameObject, "Events/OnInitializeCompanions", companionPanel.OnInitializeCompanions);
            panel.gameObject.SetActive(true);
        }

        static void Hud()
        {
            RectTransform hud = SceneParts.Rect("BattleHud");
            EndTurnButton endTurn = SceneParts.MakeButton("EndTurn", hud, "Battle_EndTurn").Add<EndTurnButton>();
            endTurn.Set("button", endTurn.GetComponent<Button>())
                .Set("buttonImage", endTurn.Add<Image>())
                .Set("normalOutline", new Material((Shader)null))
                .Set("mustUseOutline", new Material((Shader)null))
                .Set("mouseOverButtons", endTurn.Add<MouseOverButtons>())
                .Set("endTurnButtonShader", SceneKit.Make("Shader", endTurn.transform))
                .Set("endTurnLeftShoulderJoystickGlyph", Glyph(endTurn.transform, "ShoulderLeft"))
                .Set("endTurnRightShoulderJoystickGlyph", Glyph(endTurn.transform, "ShoulderRight"))
                .Set("chooseActionState", State<ChooseActionState>("ChooseActionState"));
            // The button starts non-interactable. The click listener and the state listeners below
            // are all the wiring it gets here.
            endTurn.GetComponent<Button>().interactable = false;
            endTurn.GetComponent<Button>().onClick.AddListener(endTurn.OnEndTurnButtonPressed);
            // OnNoCorruptionOnPlayersHand passes a bool; the seven events below carry no value.
            SceneParts.OnBool(endTurn.gameObject, "Events/OnNoCorruptionOnPlayersHand", endTurn.OnNoCorruptionOnPlayersHand);
            SceneParts.OnVoid(endTurn.gameObject, "Events/OnEndChooseActionState", endTurn.OnEndChooseActionState);
            SceneParts.OnVoid(endTurn.gameObject, "Events/OnStartNoInteractionState", endTurn.OnStartNoInteractionState);
            SceneParts.OnVoid(endTurn.gameObject, "Events/OnStartRerollingDiceState", endTurn.OnStartRerollingDiceState);
            SceneParts.OnVoid(endTurn.gameObject, "Events/OnStartDrawDicesState", endTurn.OnStartDrawDiceState);
            SceneParts.OnVoid(endTurn.gameObject, "Events/OnStartEndOfBattleState", endTurn.OnStartEndOfBattleState);
            SceneParts.OnVoid(endTurn.gameObject, "Events/OnStartPlayerRewardState", endTurn.OnStartPlayerRewardsState);
            SceneParts.OnVoid(endTurn.gameObject, "Events/OnStartMapState", endTurn.OnStartMapState);
            // The button is registered in EndTurnButtonZoomableInstanceReference, just as the
            // sentinels and heart buttons are registered in references of their own.
            endTurn.gameObject.AddComponent<AssignZoomableInstance>().Set("zoomableInstanceReference", SceneKit.Asset<ZoomableInstanceReference>("Variables/EndTurnButtonZoomableInstanceReference"));
            // The gamepad's driver of the upper HUD, which the InputManager holds; it knows when
            // the map is open.
            UpperHUDJoystickInput upperHUD = SceneKit.Make<UpperHUDJoystickInput>("UpperHUDJoystickInput", hud)
                .Set("onToggleUpperHUDJoystickGlyphEvent", SceneKit.Asset<BoolEvent>("Events/OnToggleUpperHUDJoystickGlyph"));
            // The map toggle's bool reaches UpperHUDJoystickInput, which also holds the event
            // asset for the glyph toggle.
            SceneParts.OnBool(upperHUD.gameObject, "Events/OnToggleMap", upperHUD.OnToggleMap);
            // The sentinels' button of the upper HUD opens the sentinels' preview panel.
            SceneParts.Zoomable<MouseOverButtons>("SentinelsButton", hud, null, CompanionPreviewPanel().OnShowCompanionPreviewPanel)
                .Add<AssignZoomableInstance>().Set("zoomableInstanceReference", SceneKit.Asset<ZoomableInstanceReference>("Variables/CompanionPreviewButtonZoomableInstanceReference"));

            // Virtues must come before Hearts, because Hearts finds the Virtues panel under the
            // HUD by name.
            Virtues(hud);
            Hearts(hud);
            Blessings(hud);
            ChooseDiceSlots(hud);
        }

        // The sentinels' preview panel, shown while open: a card per sentinel owned, and Back. It
        // also opens for a choice, a card pressed being the sentinel chosen: the one a sentinel
        // bought with both slots taken replaces, or the one the Tinkering Lab's starting effect or
        // max upgrade goes to. Its listeners stay on the holder while the panel is put away.
        static CompanionPreviewPanel CompanionPreviewPanel()
        {
            // Only the root is inactive and transparent. The holder is the active parent that the
            // events and the joystick input live on.
            RectTransform holder = SceneParts.Rect("SentinelsPreview");
            RectTransform root = SceneParts.Rect("CompanionPreviewPanel", holder, false);
            root.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            // The panel component sits on the root it fades, and its FadeCanvasGroup is added to
            // the same object below.
            CompanionPreviewPanel panel = root.gameObject.AddComponent<CompanionPreviewPanel>();
            // Two cards, one for each sentinel slot built in Sentinels.
            CompanionRewardInstance[] cards = new CompanionRewardInstance[2];
            for (int i = 0; i < cards.Length; i++)
            {
                // The cards are named SentinelPreview1 and SentinelPreview2. Each is a
                // PREVIEW-type reward instance with a die card, a name text and a level text, and
                // nothing to hide when bought.
                ZoomableInstance card = SceneParts.Zoomable<ZoomableInstance>("SentinelPreview" + (i + 1), root, null);
                CompanionRewardInstance instance = cards[i] = card.Add<CompanionRewardInstance>()
                    .Set("companionRewardInstanceType", CompanionRewardInstanceType.PREVIEW)
                    .Set("dicePreview", DiceCards.FillCard(SceneParts.Rect("Die", card.transform).gameObject, false))
                    .Set("companionNameText", SceneKit.Make<TextMeshProUGUI>("Name", card.transform))
                    .Set("companionLevelText", SceneKit.Make<TextMeshProUGUI>("Level", card.transform))
                    .Set("gameObjectsToHideWhenBought", new GameObject[0]);
                // The lambda captures instance, which is declared inside the loop, so each card
                // passes its own CompanionRewardInstance and not the last one.
                card.GetComponent<Button>().onClick.AddListener(() => panel.OnCompanionRewardInstancePressed(instance));
            }
            panel.Set("fadeCanvasGroup", root.gameObject.AddComponent<FadeCanvasGroup>())
                .Set("companionRewardInstances", cards)
                .Set("backButton", SceneParts.Zoomable<ZoomableInstance>("SentinelsPreviewBack", root, "DicePool_Back").GetComponent<Button>());
            // The buying and max-upgrade events carry an action, and the starting-effect event
            // carries a starting effect, so each needs its own listener and event types.
            SceneParts.Listen<ActionListener, UnityActionEvent>(holder.gameObject, "Events/OnSetBuyingSentinel").AddListener(panel.OnSetBuyingSentinel);
            SceneParts.Listen<StartingEffectListener, UnityStartingEffectEvent>(holder.gameObject, "Events/OnChooseSentinelToAddStartingEffect").AddListener(panel.OnChooseSentinelToAddStartingEffect);
            SceneParts.Listen<ActionListener, UnityActionEvent>(holder.gameObject, "Events/OnChooseSentinelToMaxUpgrade").AddListener(panel.OnChooseSentinelToMaxUpgrade);
            // Escape also reaches the panel through the holder.
            SceneParts.OnVoid(holder.gameObject, "Events/OnEscapePress", panel.OnEscapePress);
            // The joystick input is a separate object under the holder, made without any fields
            // set.
            SceneKit.Make<CompanionPreviewPanelJoystickInput>("CompanionPreviewPanelJoystickInput", holder);
            return panel;
        }

        // The prompt of an input action on a button: the bound key's or gamepad button's glyph
        // (no art), faded out while the action is unavailable.
        static JoystickKeyboardGlyph Glyph(Transform parent, string actionName)
        {
            // The object is named after the action, for example ShoulderLeftGlyph under the end
            // turn button.
            GameObject glyph = SceneKit.Make(actionName + "Glyph", parent);
            glyph.AddComponent<CanvasGroup>();
            JoystickKeyboardGlyph keyboardGlyph = glyph.AddComponent<JoystickKeyboardGlyph>()
                .Set("glyphImage", glyph.AddComponent<Image>())
                .Set("fadeCanvasGroup", glyph.AddComponent<FadeCanvasGroup>())
                .Set("keyboardGlyphs", SceneKit.Asset<KeyboardGlyphs>("Input/KeyboardGlyphs"))
                .Set("joystickGlyphs", SceneKit.Asset<JoystickGlyphs>("Input/JoystickGlyphs"))
                .Set("actionName", actionName);
            // Each glyph listens for OnUpdateGlyphs on its own object, so all glyphs refresh on
            // the same event.
            SceneParts.OnVoid(glyph, "Events/OnUpdateGlyphs", keyboardGlyph.OnUpdateGlyphs);
            return keyboardGlyph;
        }

        // The slots of an action that takes dice (the virtue's reroll): shown while it is cast,
        // a die clicked goes to a slot, Cast confirms and Cancel sends everything back.
        static void ChooseDiceSlots(Transform hud)
        {
            // One ActionInstanceReference asset is shared by the cast and cancel buttons, the
            // slots panel, each slot and every die, so all of them see the same action being cast.
            ActionInstanceReference castAction = SceneKit.Asset<ActionInstanceReference>("Variables/ActionInstanceReference");
            RectTransform panel = SceneParts.Rect("ChooseDiceSlots", hud);
            // Only the canvas is disabled, not the object, so the panel's listeners keep running
            // while nothing is drawn. OnShowChooseDiceSlotCanvas enables the canvas.
            Canvas canvas = panel.gameObject.AddComponent<Canvas>();
            canvas.enabled = false;
            GameObject castCancel = SceneKit.Make("CastCancel", panel);
            // Cast and Cancel share the CastCancel parent, which the slots panel receives as
            // castCancelButton.
            Button cast = SceneParts.MakeButton("Cast", castCancel.transform, "Battle_Cast");
            // Cast starts non-interactable, and OnToggleCastButton below passes its bool to the
            // cast button.
            cast.interactable = false;
            CastButton castButton = cast.Add<CastButton>()
                .Set("button", cast)
                .Set("chooseDiceSlotCanvas", canvas)
                .Set("actionInstanceReference", castAction)
                .Set("diceTargetCastState", State<DiceTargetCastState>("DiceTargetCastState"));
            cast.onClick.AddListener(castButton.CastButtonPressed);
            Button cancel = SceneParts.MakeButton("Cancel", castCancel.transform, "Battle_Cancel");
            CancelActionButton cancelButton = cancel.Add<CancelActionButton>()
                .Set("chooseDiceSlotCanvas", canvas)
                .Set("actionInstanceReference", castAction);
            cancel.onClick.AddListener(cancelButton.CancelActionButtonPressed);
            // The slot prefab is pooled, and every slot made from it listens to the store and
            // cancel events itself.
            DiceTargetCastSpacePanel slots = panel.gameObject.AddComponent<DiceTargetCastSpacePanel>()
                .Set("diceTargetCastSpacePrefab", Pooled(DiceSlotPrefab()))
                .Set("actionInstanceReference", castAction)
                .Set("holder", SceneParts.Rect("Slots", panel))
                .Set("castCancelButton", castCancel);
            // The OnChooseDiceState event starts the slots through OnStartDiceTargetCastState.
            SceneParts.OnVoid(panel.gameObject, "Events/OnChooseDiceState", slots.OnStartDiceTargetCastState);
            SceneParts.OnVoid(panel.gameObject, "Events/OnShowChooseDiceSlotCanvas", () => canvas.enabled = true);
            SceneParts.OnBool(panel.gameObject, "Events/OnToggleCastButton", castButton.OnToggleCastButton);
            // The cancel event reaches both this cast button and every slot instance, each through
            // its own listener.
            SceneParts.OnVoid(panel.gameObject, "Events/OnCancelDiceTargetCastSpaceInstance", castButton.OnCancelDiceTargetCastSpaceInstance);
            SceneParts.OnVoid(panel.gameObject, "Events/OnCastActionButtonPressedJoystick", castButton.OnCastActionButtonPressedJoystick);
            SceneParts.OnVoid(panel.gameObject, "Events/OnCancelActionButtonPressedJoystick", cancelButton.OnCancelActionButtonPressedJoystick);
        }

        // The blessings the player holds, each registering with the omen handlers it acts
        // through when the scene starts.
        static void Blessings(Transform hud)
        {
            RectTransform panel = SceneParts.Rect("Blessings", hud);
            // resettableOmensHandlers collects every OmensHandler asset whose path starts with
            // Battle/Omens/. Battle/Omens/OrionOmensHandler, which the astrarium also uses, is one
            // of them.
            OmensPanel omensPanel = panel.gameObject.AddComponent<OmensPanel>()
                .Set("resettableOmensHandlers", SceneKit.AssetPaths(typeof(OmensHandler)).Where(p => p.StartsWith("Battle/Omens/")).Select(p => SceneKit.Asset<OmensHandler>(p)).ToArray())
                .Set("omenInstancePrefab", Pooled(SceneParts.BlessingIcon("Blessing").gameObject))
                .Set("flexibleGridLayout", panel.gameObject.AddComponent<FlexibleGridLayout>());
            SceneParts.OnVoid(panel.gameObject, "Events/OnInitializeOmensPanel", omensPanel.OnInitializeOmensPanel);
            SceneParts.OnVoid(panel.gameObject, "Events/OnEndOfBattleInitialize", omensPanel.OnEndOfBattleInitialize);
            // Each of the two blessing events gets its own listener through OnBlessing, and both
            // pass the chosen OmenData.
            OnBlessing(panel.gameObject, "Events/OnOmenRewardChosen", omensPanel.OnOmenRewardChosen);
            OnBlessing(panel.gameObject, "Events/OnOmenRewardChosenEvent", omensPanel.OnOmenRewardChosenEvent);
        }

        // The virtues panel: the player's corruption gauge (with its level shown on a slider, as
        // the gauge's fill) and one slot per virtue, the first one always usable.
        static void Virtues(Transform hud)
        {
            // The panel is made inactive until the gauge, slots and positions are set, and is
            // activated at the end.
            RectTransform panel = SceneParts.Rect("Virtues", hud, false);
            panel.gameObject.AddComponent<AssignGameObject>().gameObjectReference = SceneKit.Asset<GameObjectReference>("Variables/RunesPanelGameObjectReference");
            RunesPanel runesPanel = panel.gameObject.AddComponent<RunesPanel>();
            RunesPanelInitializer initializer = panel.gameObject.AddComponent<RunesPanelInitializer>();

            RectTransform gauge = SceneParts.Rect("CorruptionGauge", panel);
            // Fill makes a named Image under the gauge. Seven such images form the gauge's layers,
            // from Fill to FrameAdditive.
            Image Fill(string name) => SceneKit.Make<Image>(name, gauge);
            // Nine fill positions, where index i gives Min(i, 7) / 7: 0, 1/7 and so on up to 6/7,
            // then 1 at both 7 and 8. The same array serves all four fill lists.
            float[] fills = Enumerable.Range(0, 9).Select(i => Mathf.Min(i, 7) / 7f).ToArray();
            runesPanel
                .Set("fillDuration", 0.2f)
                .Set("fillCurve", Linear())
                .Set("fillPositions", fills).Set("fillPositionsShadow", fills).Set("fillPositionsEffect", fills).Set("fillPositionsPurifyEffect", fills)
                .Set("corruptionGaugeTransform", gauge)
                .Set("corruptionGaugeImages", new[] { Fill("Fill") })
                .Set("corruptionGaugeShadow", Fill("Shadow"))
                .Set("corruptionGaugeEffect", Fill("Effect"))
                .Set("corruptionGaugeAdditive", Fill("Additive"))
                .Set("purifyGaugeEffect", Fill("PurifyEffect"))
                .Set("purifyGaugeAdditive", Fill("PurifyAdditive"))
                .Set("purifyCorruptGaugeFrameAdditive", Fill("FrameAdditive"))
                .Set("runesPanelInitializer", initializer);
            // The slider's range of 0 to 7 matches the sevenths of the fill positions, and its
            // value is set straight from the purified/corrupted float.
            Slider corruption = SceneKit.Make<Slider>("PlayerCorruption", gauge);
            corruption.maxValue = 7f;
            // This listener is on the slider's object; the RunesPanel answers the same event
            // through its own listener on the panel.
            OnFloat(corruption.gameObject, "Events/OnPlayerPurifiedCorrupted", value => corruption.value = value);

            // Slots 1 to 7 (virtue 0 has none), and where each virtue sits.
            RectTransform slots = SceneParts.Rect("Slots", panel);
            // Seven slots, Slot1 to Slot7. Each has an active disabled image and an inactive
            // enabled image.
            RuneSlot[] runeSlots = Enumerable.Range(1, 7).Select(i =>
            {
                RectTransform slot = SceneParts.Rect("Slot" + i, slots);
                return slot.gameObject.AddComponent<RuneSlot>()
                    .Set("runeDisabledSprite", SceneKit.Make<Image>("Disabled", slot))
                    .Set("runeEnabledSprite", SceneKit.Make<Image>("Enabled", slot, false));
            }).ToArray();
            runesPanel.Set("runeSlots", runeSlots);
            RectTransform positions = SceneParts.Rect("Positions", panel);
            // Eight positions, Position0 to Position7, one more than the slots, because virtue 0
            // has a position but no slot.
            initializer
                .Set("runePositions", Enumerable.Range(0, 8).Select(i => (Transform)SceneParts.Rect("Position" + i, positions)).ToArray())
                .Set("runeInstancePrefab", Pooled(VirtuePrefab()))
                .Set("runesHolder", SceneParts.Rect("Holder", panel))
                .Set("playerAvatar", SceneKit.Make<Image>("Avatar", panel))
                .Set("runesPanel", runesPanel);
            // The reference's value is set here as well as by the AssignGameObject added above.
            // This way it already points at the panel before any component on the panel wakes.
            SceneKit.Asset<GameObjectReference>("Variables/RunesPanelGameObjectReference").value = panel.gameObject;

            OnFloat(panel.gameObject, "Events/OnPlayerPurifiedCorrupted", runesPanel.OnPlayerPurifiedCorrupted);
            SceneParts.OnVoid(panel.gameObject, "Events/OnUpdatePlayerCorruption", runesPanel.OnUpdatePlayerCorruption);
            SceneParts.OnVoid(panel.gameObject, "Events/OnResetUsedRunes", runesPanel.OnResetUsedRunes);
            panel.gameObject.SetActive(true);
        }

        // The hearts left, and the player's loss of one at full corruption.
        static void Hearts(Transform hud)
        {
            RectTransform hearts = SceneParts.Rect("Hearts", hud);
            // Six heart images, Heart1 to Heart6.
            PlayerHearts playerHearts = hearts.gameObject.AddComponent<PlayerHearts>()
                .Set("hearts", Enumerable.Range(1, 6).Select(i => SceneKit.Make<Image>("Heart" + i, hearts)).ToArray())
                .Set("runesPanel", hud.Find("Virtues"))
                .Set("loseHeartVFXPrefab", LoseHeartVfxPrefab())
                .Set("shakeDuration", 0.5f)
                .Set("shakePower", 0.2f);
            SceneParts.OnVoid(hearts.gameObject, "Events/OnPlayerLoseHeart", playerHearts.OnPlayerLoseHeart);

            // The heart icon with the count of hearts left.
            Button button = SceneParts.MakeButton("HeartPreview", hud, null);
            button.interactable = false;
            button.Add<CanvasGroup>();
            button.Add<MouseOverButtons>();
            button.Add<AssignZoomableInstance>().Set("zoomableInstanceReference", SceneKit.Asset<ZoomableInstanceReference>("Variables/HeartPreviewButtonZoomableInstanceReference"));
            // The icon fades with its own FadeCanvasGroup and shows the number of hearts left in
            // HeartsLeft.
            HeartPreviewIcon icon = button.Add<HeartPreviewIcon>()
                .Set("fadeCanvasGroup", button.Add<FadeCanvasGroup>())
                .Set("heartButton", button)
                .Set("heartCounterText", SceneKit.Make<TextMeshProUGUI>("HeartsLeft", button.transform));
            // Besides the count, the icon hides on OnHideHeartIcon and also answers the end of
            // battle and the player's death.
            SceneParts.OnInt(button.gameObject, "Events/OnUpdateCurrentHearts", icon.OnUpdateCurrentHearts);
            SceneParts.OnVoid(button.gameObject, "Events/OnHideHeartIcon", icon.OnHideHeartIcon);
            SceneParts.OnVoid(button.gameObject, "Events/OnStartEndOfBattleState", icon.OnStartEndOfBattleState);
            SceneParts.OnVoid(button.gameObject, "Events/OnStartDeathState", icon.OnStartDeathState);
        }

        // ---- Prefabs ----

        // The panel of a won battle: its rewards to collect (one holder per battle reward, which
        // the rewards fill) or, after the last boss, the way on.
        static GameObject VictoryPanelPrefab()
        {
            GameObject root = EngineHost.CreatePrefab("BattleVictory");
            root.AddComponent<RectTransform>();
            root.AddComponent<CanvasGroup>();
            // The panel component sits on the root together with its canvas, canvas group, fade
            // and nebulosa image, all added to that one object.
            BattleVictoryPanel panel = root.AddComponent<BattleVictoryPanel>();
            SceneParts.Label("Victory", root.transform, "Battle_Victory");
            Transform holders = SceneParts.Rect("Rewards", root.transform);
            // The collect button calls the EndOfBattleState asset, the same one the
            // GameStateManager holds, and not the panel.
            MouseOverButtons collect = SceneParts.Zoomable<MouseOverButtons>("CollectRewards", root.transform, "Battle_CollectRewards", State<EndOfBattleState>("EndOfBattleState").CollectAllRewardsButtonPressed);
            MouseOverButtons next = SceneParts.Zoomable<MouseOverButtons>("Continue", root.transform, "Battle_Continue", panel.ContinueButtonPressed);
            // The transition to the gate starts inactive and fades with its own FadeCanvasGroup.
            RectTransform transition = SceneParts.Rect("TransitionToGate", root.transform, false);
            transition.gameObject.AddComponent<CanvasGroup>();
            // One RewardHolder prefab serves all four rewards and is pooled below.
            GameObject holder = EngineHost.CreatePrefab("RewardHolder");
            holder.AddComponent<RectTransform>();
            holder.AddComponent<RewardHolder>();
            // Each of the four ClearingReward assets, from Rewards/NormalBattleReward to
            // Rewards/CorruptedOracleBattleReward, is paired with that same holder prefab.
            panel
                .Set("battleVictoryPanelRewardHolders", new[] { "NormalBattleReward", "HardBattleReward", "BossBattleReward", "CorruptedOracleBattleReward" }
                    .Select(reward => new BattleVictoryPanel.BattleVictoryPanelRewardHolder { clearingReward = SceneKit.Asset<ClearingReward>("Rewards/" + reward), rewardHolderPrefab = holder }).ToArray())
                .Set("rewardHolderHolder", holders)
                .Set("fadeCanvasGroup", root.AddComponent<FadeCanvasGroup>())
                .Set("collectRewardsButton", collect.gameObject)
                .Set("canvas", root.AddComponent<Canvas>())
                .Set("continueButton", next.gameObject)
                .Set("nebulosaImage", root.AddComponent<Image>())
                .Set("transitionToAstreasGateFadeCanvasGroup", transition.gameObject.AddComponent<FadeCanvasGroup>());
            Pooled(holder);
            SceneParts.OnBool(root, "Events/OnFadeVictoryPanel", panel.OnFadeVictoryPanel);
            // The pooled panel was faded out (and made non-interactable) when its rewards were
            // collected: it fades back in when it shows the next victory.
            SceneParts.OnVoid(root, "Events/OnPlayerVictory", () => panel.OnFadeVictoryPanel(true));
            SceneParts.OnVoid(root, "Events/OnEnteredMap", panel.OnGoToMap);
            SceneKit.WirePrefab(root);
            return root;
        }

        // A 3D die: the root rolls (rigid body), the model pivot and holder turn it in hand, and
        // the six faces show each face's action and value.
        static GameObject DicePrefab()
        {
            GameObject root = EngineHost.CreatePrefab("DiceInstance3D");
            Transform pivot = SceneKit.Make("ModelRotationPivot", root.transform).transform;
            Transform holder = SceneKit.Make("ModelHolder", pivot).transform;
            DiceFaceInstance3D[] faces = new DiceFaceInstance3D[6];
            for (int i = 0; i < faces.Length; i++)
            {
                GameObject face = SceneKit.Make("Face" + i, holder);
                // Each face sits at its unit offset, and LookRotation(-offset) turns the face's
                // forward axis towards the die's centre. Face 0 at (0, 0, -1) gets
                // LookRotation((0, 0, 1)), which is the identity, and face 2 at (0, 1, 0) faces
                // down.
                face.transform.localPosition = FacePositions[i];
                face.transform.localRotation = Quaternion.LookRotation(-FacePositions[i]);
                // Each face has a single-action child and a DoubleAction child holding First and
                // Second, plus a frame, a hidden-face object and a forged object.
                faces[i] = face.AddComponent<DiceFaceInstance3D>()
                    .Set("oneAction", ActionFace("OneAction", face.transform, out ActionFaceInstance3D one).gameObject)
                    .Set("actionFaceInstance", one)
                    .Set("doubleActionFrame", SceneKit.Make<SpriteRenderer>("DoubleActionFrame", face.transform))
                    .Set("doubleAction", SceneKit.Make("DoubleAction", face.transform))
                    .Set("hideDiceFace", SceneKit.Make("HiddenFace", face.transform))
                    .Set("forgeDiceFace", SceneKit.Make("Forged", face.transform));
                // DoubleAction is found by the name it was given in the Set chain above.
                Transform doubleAction = face.transform.Find("DoubleAction");
                ActionFace("First", doubleAction, out ActionFaceInstance3D first);
                ActionFace("Second", doubleAction, out ActionFaceInstance3D second);
                faces[i].Set("firstActionFaceInstance", first).Set("secondActionFaceInstance", second);
            }

            // A Raycast image on the root serves as the die's action face image.
            Image faceImage = SceneKit.Make<Image>("Raycast", root.transform);
            // Hovered, a die shows its rolled face's description.
            DiceInstance diceInstance = DiceCards.Zoomable<DiceInstance>(root, true)
                .Set("destroyDieVFXPrefab", Vfx("DestroyDieVFX"))
                .Set("chooseDiceActionInstanceReference", SceneKit.Asset<ActionInstanceReference>("Variables/ActionInstanceReference"))
                .Set("actionFaceImage", faceImage)
                .Set("endDragAnimCurve", Linear());
            // The Rigidbody and MeshCollider go on the root, the object that rolls, not on the
            // model that turns.
            root.AddComponent<Rigidbody>();
            root.AddComponent<MeshCollider>();
            // A roll stops within a range of 0.1, with a 1 s fallback for a die that never gets
            // within that range.
            root.AddComponent<DiceRolling>()
                .Set("diceRolledVFXPrefab", diceRolledVFX)
                .Set("diceFaceInstances", faces)
                .Set("stopingDiceRollingRange", 0.1f)
                .Set("diceNotReachingStoppingDiceRollingRangeFallbackDuration", 1f);
            // After a roll, DiceMovement turns the pivot and holder over 0.3 s, and it repositions
            // dice in hand over 0.2 s. Its height curve has no keys, like the discard one.
            root.AddComponent<DiceMovement>()
                .Set("diceModelHolder", holder)
                .Set("diceModelRotationPivot", pivot)
                .Set("afterRollingAnimCurve", Linear())
                .Set("afterRollingAnimDuration", 0.3f)
                .Set("afterRollingHeightCurve", new AnimationCurve())
                .Set("afterRollingRotationCurve", Linear())
                .Set("diceInHandRepositioningCurve", Linear())
                .Set("diceInHandRepositioningDuration", 0.2f);
            // DiceRolling and DiceVisuals get the same face array.
            root.AddComponent<DiceVisuals>()
                .Set("diceFaceInstances", faces)
                .Set("diceModelHolder", holder);
            // The outline handler shakes the model holder, not the rolling root, and has two
            // low-quality outline sprites.
            root.AddComponent<DiceInstanceOutlineHandler>()
                .Set("transformToShake", holder)
                .Set("LowQualityOutline", SceneKit.Make<SpriteRenderer>("LowQualityOutline", root.transform).gameObject)
                .Set("LowQualityOutlineAdditive", SceneKit.Make<SpriteRenderer>("LowQualityOutlineAdditive", root.transform).gameObject);
            // The trail handler reads the static trail prefab, which Build pools before it calls
            // DicePrefab.
            root.AddComponent<ActionInstanceTrailHandler>()
                .Set("trailPrefab", trail)
                .Set("transformToFollow", root.transform);
            diceInstance.Set("endDragAnimDuration", 0.2f);
            DiceMovement movement = root.GetComponent<DiceMovement>();
            // The die's movement answers the start of the player's, the enemy's and the draw
            // turns.
            SceneParts.OnVoid(root, "Events/OnStartPlayerTurn", movement.OnStartPlayerTurn);
            SceneParts.OnVoid(root, "Events/OnStartEnemyTurn", movement.OnStartEnemyTurn);
            SceneParts.OnVoid(root, "Events/OnStartDrawTurn", movement.OnStartDrawTurn);
            // The player's full-corruption animation reaches every die through its DiceInstance.
            SceneParts.OnVoid(root, "Events/OnPlayerCompletelyCorruptedAnimation", diceInstance.OnPlayerCompletelyCorruptedAnimation);
            SceneKit.WirePrefab(root);
            return root;
        }

        // A virtue: its action's icon and value; raised when usable.
        static GameObject VirtuePrefab()
        {
            GameObject root = EngineHost.CreatePrefab("Virtue");
            // The RectTransform is made first so that the RuneInstance and its outline handler can
            // both hold it.
            RectTransform rect = root.AddComponent<RectTransform>();
            ActionFaceInstance2D face = root.AddComponent<ActionFaceInstance2D>()
                .Set("actionImage", SceneKit.Make<Image>("Icon", root.transform))
                .Set("actionValue", SceneKit.Make<TextMeshProUGUI>("Value", root.transform));
            // moveAmount and noConditionRuneMoveAmount are both 0.3, so both kinds of virtue move
            // by the same amount over 0.2 s.
            root.AddComponent<RuneInstance>()
                .Set("virtueEnableVFXPrefab", Vfx("VirtueEnableVFX"))
                .Set("actionFaceImage", root.AddComponent<Image>())
                .Set("endDragAnimCurve", Linear())
                .Set("endDragAnimDuration", 0.2f)
                .Set("moveAmount", 0.3f)
                .Set("noConditionRuneMoveAmount", 0.3f)
                .Set("moveDuration", 0.2f)
                .Set("moveCurve", Linear())
                .Set("rect", rect)
                .Set("actionFaceInstance2D", face);
            // The three outlines each get a material of their own.
            root.AddComponent<RuneInstanceOutlineHandler>()
                .Set("playerDiceOutline", new Material((Shader)null))
                .Set("mustUseOutline", new Material((Shader)null))
                .Set("highlightOutline", new Material((Shader)null))
                .Set("transformToShake", rect)
                .Set("outlineImage", SceneKit.Make<Image>("Outline", root.transform));
            // Like the die, a virtue's trail uses the static trail prefab, which is filled before
            // Hud runs.
            root.AddComponent<ActionInstanceTrailHandler>()
                .Set("trailPrefab", trail)
                .Set("transformToFollow", root.transform);
            SceneKit.WirePrefab(root);
            return root;
        }

        // The cameras the battle is seen through, and the canvas a dragged virtue moves on.
        static void Cameras()
        {
            foreach (string name in new[] { "MainCamera", "DiceTossingCamera", "DicePreviewCamera" })
            {
                Camera camera = SceneKit.Make<Camera>(name);
                // Only MainCamera gets the MainCamera tag, so Unity's Camera.main returns that
                // camera.
                camera.tag = name == "MainCamera" ? "MainCamera" : "Untagged";
                // The reference path drops "Camera" from the name and adds "CameraReference".
                // MainCamera gives Variables/MainCameraReference, and DiceTossingCamera gives
                // Variables/DiceTossingCameraReference.
                camera.Add<AssignCamera>().Set("cameraReference", SceneKit.Asset<CameraReference>("Variables/" + name.Replace("Camera", "") + "CameraReference")).Set("cam", camera);
            }
            Canvas drag = SceneParts.Rect("DragCanvas").gameObject.AddComponent<Canvas>();
            drag.Add<AssignCanvas>().Set("canvasReference", SceneKit.Asset<CanvasReference>("Variables/DragCanvasReference")).Set("canvas", drag);
        }

        /// <summary>
        /// Returns the face's transform for parenting and hands back its ActionFaceInstance3D
        /// through actionFace, each face with an Icon sprite and a Value text.
        /// </summary>
        static Transform ActionFace(string name, Transform parent, out ActionFaceInstance3D actionFace)
        {
            GameObject face = SceneKit.Make(name, parent);
            actionFace = face.AddComponent<ActionFaceInstance3D>()
                .Set("actionImage", SceneKit.Make<SpriteRenderer>("Icon", face.transform))
                .Set("actionValue", SceneKit.Make<TextMeshPro>("Value", face.transform));
            return face.transform;
        }

        // An enemy: its corruption, effects, dice, sprite and over-corruption action, with its
        // corruption gauge and the target a die is cast on.
        static GameObject EnemyPrefab()
        {
            GameObject root = EngineHost.CreatePrefab("CorruptedAnimal");
            root.AddComponent<CorruptedAnimalInitializer>();
            root.AddComponent<CorruptedAnimalCorruptionStats>();
            // Enemy effects line up in the grid that EffectsHolder makes under the root.
            root.AddComponent<CorruptedAnimalEffects>().Set("effectsHolder", EffectsHolder(root.transform));
            root.AddComponent<UnitEffectsJoystickInput>();
            root.AddComponent<CorruptedAnimalSpriteControl>().Set("lightSprite", Light(root.transform));
            root.AddComponent<UnitFeedbackHandler>();
            root.AddComponent<UnitDialogue>();
            // Enemies spawn dice from the same shared 3D prefab, marked as ENEMY-owned.
            root.AddComponent<CorruptedAnimalActivation>()
                .Set("diceInstance3DPrefab", dice3D)
                .Set("diceOwnerEnum", DiceOwnerEnum.ENEMY)
                .Set("oneDiceSpawnTransform", SceneKit.Make("OneDice", root.transform).transform)
                .Set("basicDiceSpawnTransform", SceneKit.Make("BasicDice", root.transform).transform)
                .Set("boostDiceSpawnTransform", SceneKit.Make("BoostDice", root.transform).transform);
            // Spawn points sit 2 units above the enemy: one die in the centre, or basic and boost
            // dice 0.6 to the left and right.
            root.transform.Find("OneDice").localPosition = new Vector3(0f, 2f, 0f);
            root.transform.Find("BasicDice").localPosition = new Vector3(-0.6f, 2f, 0f);
            root.transform.Find("BoostDice").localPosition = new Vector3(0.6f, 2f, 0f);

            RectTransform gauge = SceneParts.Rect("CorruptionGauge", root.transform);
            // The gauge shows normal corruption and over-corruption separately, each with a fill
            // and a text.
            gauge.gameObject.AddComponent<CorruptedAnimalCorruptionGauge>()
                .Set("corruptedAnimalGo", root)
                .Set("gaugeFill", SceneKit.Make<Image>("Fill", gauge))
                .Set("corruptionAmountText", SceneKit.Make<TextMeshProUGUI>("Corruption", gauge))
                .Set("overCorruptedGaugeFill", SceneKit.Make<Image>("OverCorruptionFill", gauge))
                .Set("overCorruptedAmountText", SceneKit.Make<TextMeshProUGUI>("OverCorruption", gauge));
            // The over-corruption action has its own 2D face, and its feedback prefab is pooled.
            RectTransform overCorruption = SceneParts.Rect("OverCorruptionAction", root.transform);
            RectTransform overCorruptionFace = SceneParts.Rect("Action", overCorruption);
            overCorruption.gameObject.AddComponent<CorruptedAnimalOverCorruption>()
                .Set("actionFaceInstance2D", overCorruptionFace.gameObject.AddComponent<ActionFaceInstance2D>()
                    .Set("actionImage", SceneKit.Make<Image>("Icon", overCorruptionFace))
                    .Set("actionValue", SceneKit.Make<TextMeshProUGUI>("Value", overCorruptionFace)))
                .Set("overCorruptedFeedbackPrefab", Pooled(OverCorruptedFeedbackPrefab()))
                .Set("corruptedAnimalGo", root)
                .Set("overCorruptionGauge", gauge);
            RectTransform tooltip = SceneParts.Rect("Name", root.transform);
            // The name tooltip has its own canvas group, the same as the sentinel's.
            tooltip.gameObject.AddComponent<TooltipNameInstance>()
                .Set("canvasGroup", tooltip.gameObject.AddComponent<CanvasGroup>())
                .Set("nameTooltipText", SceneKit.Make<TextMeshProUGUI>("Text", tooltip));
            // Target, UnitPrefabs and UnitListeners run after the components they look up, as they
            // do for the player.
            Target(root.transform, "Enemy");
            UnitPrefabs(root);
            UnitListeners(root);
            CorruptedAnimalEffects effects = root.GetComponent<CorruptedAnimalEffects>();
            CorruptedAnimalCorruptionStats stats = root.GetComponent<CorruptedAnimalCorruptionStats>();
            // Enemy effects also answer the end of the player's turn and the end of battle
            // initialization. Enemy stats answer the end of the action queue and the end of the
            // corrupt-player state.
            SceneParts.OnVoid(root, "Events/OnEndPlayerTurn", effects.OnEndPlayerTurn);
            SceneParts.OnVoid(root, "Events/OnEndInitializeBattleState", effects.OnEndInitializeBattleState);
            SceneParts.OnVoid(root, "Events/OnActionsOnQueueEnded", stats.OnActionsOnQueueEnded);
            SceneParts.OnVoid(root, "Events/OnEndCorruptPlayerState", stats.OnEndCorruptPlayerState);
            // A purified enemy leaves the field when the map comes back: the unit, and its skeleton
            // (an object of its own, spawned by its sprite control).
            CorruptedAnimalSpriteControl sprite = root.GetComponent<CorruptedAnimalSpriteControl>();
            // One event gets two responses: the skeleton component's own, and hiding the sprite
            // control's skeleton object, which is read only when the event fires.
            SceneParts.OnVoid(root, "Events/OnStoreAllCorruptedAnimalsPurified", root.AddComponent<CorruptedAnimalSkeleton>().OnStoreAllCorruptedAnimalsPurified,
                () => sprite.SkeletonTransform.gameObject.SetActive(false));
            SceneKit.WirePrefab(root);
            return root;
        }

        // A sentinel: its corruption (it breaks when full and is repaired after some turns), its
        // effects and its die, with its gauge and the target a die is cast on.
        static GameObject SentinelPrefab()
        {
            GameObject root = EngineHost.CreatePrefab("Sentinel");
            root.AddComponent<CompanionInitializer>()
                .Set("companionSFXData", SceneKit.Asset<CompanionSFXData>("Battle/CompanionSFXData"))
                .Set("faintedCompanionTarget", SceneKit.Make("Broken", root.transform, false));
            root.AddComponent<CompanionCorruptionStats>()
                .Set("aliveCompanion", SceneKit.Make("Alive", root.transform))
                .Set("faintedCompanion", root.transform.Find("Broken").gameObject)
                .Set("companionForBattle", true);
            root.AddComponent<CompanionEffects>()
                .Set("effectsHolder", EffectsHolder(root.transform))
                .Set("companionForBattle", true);
            root.AddComponent<UnitEffectsJoystickInput>();
            root.AddComponent<CompanionSpriteControl>().Set("lightSprite", Light(root.transform));
            root.AddComponent<UnitFeedbackHandler>();
            root.AddComponent<UnitDialogue>();
            // Sentinels spawn the shared 3D die marked as COMPANION, with a VFX for using a die.
            root.AddComponent<CompanionAbility>()
                .Set("diceInstance3DPrefab", dice3D)
                .Set("diceOwnerEnum", DiceOwnerEnum.COMPANION)
                .Set("sentinelUsingDiceVFX", Vfx("SentinelUsingDiceVFX"))
                .Set("oneDiceSpawnTransform", SceneKit.Make("OneDice", root.transform).transform)
                .Set("basicDiceSpawnTransform", SceneKit.Make("BasicDice", root.transform).transform)
                .Set("boostDiceSpawnTransform", SceneKit.Make("BoostDice", root.transform).transform);
            // Sentinel spawn points sit 1.5 units to the right: one die level with the sentinel,
            // basic 0.6 below and boost 0.6 above.
            root.transform.Find("OneDice").localPosition = new Vector3(1.5f, 0f, 0f);
            root.transform.Find("BasicDice").localPosition = new Vector3(1.5f, -0.6f, 0f);
            root.transform.Find("BoostDice").localPosition = new Vector3(1.5f, 0.6f, 0f);

            RectTransform gauge = SceneParts.Rect("CorruptionGauge", root.transform);
            // The sentinel gauge has a single fill and text, unlike the enemy's normal and
            // over-corruption pair.
            gauge.gameObject.AddComponent<CompanionCorruptionGauge>()
                .Set("fillCurve", Linear())
                .Set("gaugeFill", SceneKit.Make<Image>("Fill", gauge))
                .Set("corruptionAmountText", SceneKit.Make<TextMeshProUGUI>("Corruption", gauge));
            // The auto-repair HUD starts inactive and counts 2 turns.
            RectTransform repair = SceneParts.Rect("AutoRepair", root.transform, false);
            repair.gameObject.AddComponent<CanvasGroup>();
            repair.gameObject.AddComponent<SentinelAutoRepairHUD>()
                .Set("repairTimerTurns", 2)
                .Set("sentinelAutoRepairFilling", SceneKit.Make<Image>("Filling", repair))
                .Set("autoRepairCounter", SceneKit.Make<TextMeshProUGUI>("TurnsLeft", repair))
                .Set("fadeCanvasGroup", repair.gameObject.AddComponent<FadeCanvasGroup>());
            RectTransform tooltip = SceneParts.Rect("Name", root.transform);
            tooltip.gameObject.AddComponent<TooltipNameInstance>()
                .Set("canvasGroup", tooltip.gameObject.AddComponent<CanvasGroup>())
                .Set("nameTooltipText", SceneKit.Make<TextMeshProUGUI>("Text", tooltip));
            Target(root.transform, "Companion");
            UnitPrefabs(root);
            UnitListeners(root);
            // Sentinels also answer the player's full-corruption animation through their stats.
            SceneParts.OnVoid(root, "Events/OnPlayerCompletelyCorruptedAnimation", root.GetComponent<CompanionCorruptionStats>().OnPlayerCompletelyCorruptedAnimation);
            SceneKit.WirePrefab(root);
            return root;
        }

        // What every unit answers: the enemies' turn starting and ending, the end of all turns,
        // and the dice cast.
        static void UnitListeners(GameObject unit)
        {
            // UnitEffects is looked up from the effects component that each prefab builder added,
            // and each call below adds a separate listener component.
            UnitEffects effects = unit.GetComponent<UnitEffects>();
            // Every unit answers the start and end of the corrupt-player state, the end of all
            // turns, and two die-cast events, one of them raised before the action is cast.
            SceneParts.OnVoid(unit, "Events/OnStartCorruptPlayerState", effects.OnStartCorruptPlayerState);
            SceneParts.OnVoid(unit, "Events/OnEndCorruptPlayerState", effects.OnEndCorruptPlayerState);
            SceneParts.OnVoid(unit, "Events/OnEndOfAllTurns", effects.OnEndOfAllTurns);
            OnDice(unit, "Events/OnSpecificDiceCasted", effects.OnSpecificDiceCasted);
            OnDice(unit, "Events/OnSpecificDiceCastedBeforeActionCasted", effects.OnSpecificDiceCastedBeforeActionCasted);
        }

        // What a die or virtue is cast on: clicked by name ("Target" under the unit).
        static void Target(Transform unit, string targetEnum)
        {
            // The target enum asset comes from Battle/Targets/ plus the given name: Player, Enemy
            // or Companion.
            GameObject target = SceneKit.Make("Target", unit);
            target.AddComponent<Image>();
            target.AddComponent<TargetInstance>()
                .Set("targetEnum", SceneKit.Asset<TargetEnum>("Battle/Targets/" + targetEnum))
                .Set("targetHighlight", SceneKit.Make("Highlight", target.transform, false));
            target.AddComponent<TargetUnitZoomableInstance>();
            // Where a die aimed at the unit with the gamepad is held, with its marks (a chosen
            // self target, a random target's question mark).
            SceneKit.Make<DicePlacement>("DicePlacement", unit)
                .Set("dicePlacementImage", SceneKit.Make("Placement", unit, false))
                .Set("questionMark", SceneKit.Make("QuestionMark", unit, false));
        }

        // A slot a chosen die is put on.
        static GameObject DiceSlotPrefab()
        {
            // Every slot made from this prefab listens for store and cancel, so one event reaches
            // all the slots at once.
            GameObject root = EngineHost.CreatePrefab("DiceSlot");
            root.AddComponent<RectTransform>();
            DiceTargetCastSpaceInstance slot = root.AddComponent<DiceTargetCastSpaceInstance>()
                .Set("dicePlacementImage", root.AddComponent<Image>())
                .Set("actionInstanceReference", SceneKit.Asset<ActionInstanceReference>("Variables/ActionInstanceReference"));
            SceneParts.OnVoid(root, "Events/OnStoreDiceTargetCastSpaceInstance", slot.OnStoreDiceTargetCastSpaceInstance);
            SceneParts.OnVoid(root, "Events/OnCancelDiceTargetCastSpaceInstance", slot.OnCancelDiceTargetCastSpaceInstance);
            SceneKit.WirePrefab(root);
            return root;
        }

        // Where a unit's effects line up, a grid the effects resize as they add up.
        static Transform EffectsHolder(Transform unit)
        {
            // GridLayoutGroup is added with its defaults.
            RectTransform holder = SceneParts.Rect("Effects", unit);
            holder.gameObject.AddComponent<GridLayoutGroup>();
            return holder;
        }

        // The light under a unit, with its own material (its text tweens when the unit falls).
        static SpriteRenderer Light(Transform unit)
        {
            SpriteRenderer light = SceneKit.Make<SpriteRenderer>("Light", unit);
            light.sharedMaterial = new Material((Shader)null) { name = "UnitLight" };
            return light;
        }

        static GameObject TrailPrefab()
        {
            // The three particle systems are children of the root, and the emission controller
            // sits on the root.
            GameObject root = EngineHost.CreatePrefab("DiceTrail");
            ParticleEmissionController emission = root.AddComponent<ParticleEmissionController>();
            root.AddComponent<DiceTrailDragging>()
                .Set("particleEmissionController", emission)
                .Set("glow", SceneKit.Make<ParticleSystem>("Glow", root.transform))
                .Set("particles", SceneKit.Make<ParticleSystem>("Particles", root.transform))
                .Set("trail", SceneKit.Make<ParticleSystem>("Trail", root.transform));
            SceneKit.WirePrefab(root);
            return root;
        }

        // The floating number of a purify or corruption (or of a blocked one) over a unit.
        static GameObject FeedbackTextPrefab()
        {
            GameObject root = EngineHost.CreatePrefab("PurifyCorruptFeedback");
            root.AddComponent<RectTransform>();
            root.AddComponent<PurifyCorruptTextFeedback>()
                .Set("feedbackText", SceneKit.Make<TextMeshProUGUI>("Amount", root.transform))
                .Set("canvasGroup", root.AddComponent<CanvasGroup>())
                .Set("moveCurve", Linear())
                .Set("fadeCurve", Linear())
                .Set("moveDuration", 0.5f)
                .Set("delayToFade", 0.5f)
                .Set("fadeDuration", 0.3f)
                .Set("delayToStore", 1f);
            SceneKit.WirePrefab(root);
            return root;
        }

        // An effect a unit holds, with its stack count.
        public static GameObject EffectInstancePrefab()
        {
            // Public, so it can also be built outside Build; inside Build, the result is pooled.
            GameObject root = EngineHost.CreatePrefab("EffectInstance");
            root.AddComponent<RectTransform>();
            // The icon and its background each get a DOTweenAnimation component.
            root.AddComponent<EffectInstance>()
                .Set("effectImage", root.AddComponent<Image>())
                .Set("effectAmountText", SceneKit.Make<TextMeshProUGUI>("Amount", root.transform))
                .Set("effectImageDOTween", root.AddComponent<DG.Tweening.DOTweenAnimation>())
                .Set("backgroundImageDOTween", SceneKit.Make<DG.Tweening.DOTweenAnimation>("Background", root.transform));
            SceneKit.WirePrefab(root);
            return root;
        }

        // The effect flashing over a unit when it gains, uses or loses it.
        static GameObject EffectFeedbackPrefab()
        {
            GameObject root = EngineHost.CreatePrefab("EffectFeedback");
            root.AddComponent<RectTransform>();
            root.AddComponent<CanvasGroup>();
            // Zooms over 0.2 s, fades over 0.2 s after 0.3 s, and is stored after 0.6 s. The
            // over-corrupted feedback below differs only in storing after 0.8 s.
            root.AddComponent<OmenEffectFeedback>()
                .Set("effectImage", root.AddComponent<Image>())
                .Set("feedbackText", SceneKit.Make<TextMeshProUGUI>("Text", root.transform))
                .Set("zoomCurve", Linear())
                .Set("fadeCurve", Linear())
                .Set("zoomDuration", 0.2f)
                .Set("delayToFade", 0.3f)
                .Set("fadeDuration", 0.2f)
                .Set("delayToStore", 0.6f);
            SceneKit.WirePrefab(root);
            return root;
        }

        // The components every unit has: corruption and effects with their feedback prefabs.
        static void UnitPrefabs(GameObject unit)
        {
            // Looked up as CorruptionStats and UnitEffects for all three kinds of unit.
            // Purify/corruption feedback and blocked feedback share one prefab.
            unit.GetComponent<CorruptionStats>()
                .Set("purifyCorruptFeedbackPrefab", purifyCorruptFeedback)
                .Set("blockedFeedbackPrefab", purifyCorruptFeedback);
            unit.GetComponent<UnitEffects>().Set("effectInstancePrefab", effectInstance);
            unit.GetComponent<UnitFeedbackHandler>().Set("effectFeedbackPrefab", effectFeedback);
        }

        // An effect shown once (a burst of particles): pooled by the VFX handler when first used.
        static GameObject Vfx(string name) => Prefab<ParticleSystem>(name).gameObject;

        /// <summary>
        /// The lose-heart VFX keeps its LoseGameParticles child inactive.
        /// </summary>
        static GameObject LoseHeartVfxPrefab()
        {
            GameObject root = Vfx("LoseHeartVFX");
            root.AddComponent<LoseHeartVFX>().Set("loseGameParticles", SceneKit.Make("LoseGameParticles", root.transform, false));
            return root;
        }

        // The over-corruption action's name flashing over an enemy when it acts.
        static GameObject OverCorruptedFeedbackPrefab()
        {
            GameObject root = EngineHost.CreatePrefab("OverCorruptedFeedback");
            root.AddComponent<RectTransform>();
            root.AddComponent<OverCorruptedFeedback>()
                .Set("feedbackHolder", SceneParts.Rect("Holder", root.transform))
                .Set("canvasGroup", root.AddComponent<CanvasGroup>())
                .Set("zoomCurve", Linear())
                .Set("fadeCurve", Linear())
                .Set("zoomDuration", 0.2f)
                .Set("delayToFade", 0.3f)
                .Set("fadeDuration", 0.2f)
                .Set("delayToStore", 0.8f);
            SceneKit.WirePrefab(root);
            return root;
        }

        /// <summary>
        /// Each call makes a new prefab root with the given name and adds one component of type T.
        /// </summary>
        static T Prefab<T>(string name) where T : Component => EngineHost.CreatePrefab(name).AddComponent<T>();

        // The icons (their art, named by what they show) of each action, on the dice faces and
        // virtues, of each effect a unit holds, and of each blessing; the main menu's debug panel
        // of effects and actions shows them too.
        public static void Icons()
        {
            // Icons walks every asset of three types by path: battle actions, effects and
            // blessings.
            foreach (string path in SceneKit.AssetPaths(typeof(BaseBattleActionData)))
            {
                BaseBattleActionData data = SceneKit.Asset<BaseBattleActionData>(path);
                // Only a null sprite is filled, so a sprite already set is kept; actions use their
                // ActionID as the icon name.
                if (data.ActionSprite == null) data.ActionSprite = Icon(data.ActionID);
            }
            foreach (string path in SceneKit.AssetPaths(typeof(Effect)))
            {
                Effect effect = SceneKit.Asset<Effect>(path);
                // Replace removes every "Effect" in the name, not just a suffix, so an asset named
                // BurnEffect gives the icon name Burn.
                if (effect.EffectSprite == null) effect.EffectSprite = Icon(effect.name.Replace("Effect", ""));
            }
            foreach (string path in SceneKit.AssetPaths(typeof(OmenData)))
            {
                OmenData omen = SceneKit.Asset<OmenData>(path);
                if (omen.OmenSprite == null) omen.OmenSprite = Icon(omen.OmenID);
            }
        }

        static Sprite Icon(string name)
        {
            // The sprite's name is what tells these icons apart.
            Sprite sprite = Sprite.Create(null, new Rect(0f, 0f, 1f, 1f), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        // ---- Helpers ----

        static T State<T>(string name) where T : GameState => SceneKit.Asset<T>("Battle/States/" + name);

        /// <summary>
        /// Turn assets load from Battle/Turns/, just as states load from Battle/States/.
        /// </summary>
        static T Turn<T>(string name) where T : Turn => SceneKit.Asset<T>("Battle/Turns/" + name);

        // A scene position that its TransformReference asset (Variables/<name>) points to.
        static void Position(string name, Transform parent, Vector3 position)
        {
            // The point is placed in world space, and its AssignTransform gets the
            // TransformReference of the same name.
            GameObject point = SceneKit.Make(name, parent);
            point.transform.position = position;
            point.AddComponent<AssignTransform>().Set("transformReference", SceneKit.Asset<TransformReference>("Variables/" + name));
        }

        /// <summary>
        /// Returns its argument, so a prefab can be pooled in the same expression that uses it.
        /// </summary>
        static GameObject Pooled(GameObject prefab)
        {
            pooled.Add(prefab);
            return prefab;
        }

        static void OnBlessing(GameObject owner, string eventPath, UnityAction<OmenData> response)
        {
            // Each On helper adds a listener component and sets its _GameEvent to the event asset.
            // It then reads the private _UnityEventResponse by name and casts it to the typed
            // UnityEvent before adding the response.
            OmenDataListener listener = owner.AddComponent<OmenDataListener>().Set("_GameEvent", SceneKit.Asset<OmenDataEvent>(eventPath));
            ((UnityOmenDataEvent)SceneKit.Get(listener, "_UnityEventResponse")).AddListener(response);
        }

        static void OnDice(GameObject owner, string eventPath, UnityAction<Dice> response)
        {
            DiceListener listener = owner.AddComponent<DiceListener>().Set("_GameEvent", SceneKit.Asset<DiceEvent>(eventPath));
            ((UnityDiceEvent)SceneKit.Get(listener, "_UnityEventResponse")).AddListener(response);
        }

        static void OnDiceList(GameObject owner, string eventPath, UnityAction<List<DiceInstance>> response)
        {
            ListDiceInstanceListener listener = owner.AddComponent<ListDiceInstanceListener>().Set("_GameEvent", SceneKit.Asset<ListDiceInstanceEvent>(eventPath));
            ((UnityListDiceInstanceEvent)SceneKit.Get(listener, "_UnityEventResponse")).AddListener(response);
        }

        static FloatListener OnFloat(GameObject owner, string eventPath, UnityAction<float> response)
        {
            FloatListener listener = owner.AddComponent<FloatListener>().Set("_GameEvent", SceneKit.Asset<FloatEvent>(eventPath));
            ((UnityFloatEvent)SceneKit.Get(listener, "_UnityEventResponse")).AddListener(response);
            // Returns the listener, although the callers here ignore it.
            return listener;
        }

        /// <summary>
        /// Each call makes a new curve, so no two fields share one. It runs from (0, 0) to (1, 1),
        /// giving back t for any t between 0 and 1.
        /// </summary>
        static AnimationCurve Linear() => new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    }
}
