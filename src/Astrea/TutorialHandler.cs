/*
 * Runs a scripted two-battle tutorial on top of the normal battle flow. Some frames after Start it
 * hides most of the battle UI. Each public ...SequenceEnded method then reveals one piece of UI
 * and moves a shader spotlight over it, often playing the next dialogue when the highlight tween
 * finishes. The other public On... handlers react to battle state changes: they read
 * BattleTurnCounter to block input, skip turn starts, override dice draws and spawn or destroy
 * rune tutorial overlays on given turns. corruptedAntiquarianPurifiedFirstTime, set by the first
 * purification, switches first-battle behaviour to second-battle behaviour, and one-shot bools
 * stop scripted steps from repeating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using GalreNia.Events;
using GalreNia.Variables;
using Astrea.BattleActions;
using Astrea.GameStates;
using TMPro;
using FMODUnity;

namespace Astrea {

	/// <summary>
	/// highlightSpriteRenderer, mpb and HighLightAnimation are not declared here and are used from
	/// the HighlightHandler base; every spotlight change in this class goes through them.
	/// </summary>
	public class TutorialHandler : HighlightHandler {
		[Header ("Antiquarian Screaming Shake")]
		[SerializeField] private float shakePower;
		/// <summary>
		/// Passed with shakePower to OnScreenShake both when the antiquarian enters the scene and
		/// when it grows stronger after the first purification.
		/// </summary>
		[SerializeField] private float shakeDuration;
		/// <summary>
		/// Raised with two floats: shake power first, then duration.
		/// </summary>
		[SerializeField] private FloatFloatEvent OnScreenShake;

		[Header ("Dice Preview Warning")]
		[SerializeField] private PlayerRunData playerRunData;
        /// <summary>
        /// Its skipPlayerStartTurn flag is set true by OnStartDrawTurn on turn 2 of each battle, at
        /// the same time as input is blocked.
        /// </summary>
        [SerializeField] private PlayerTurnTutorial playerTurnTutorial;
		/// <summary>
		/// Entered when the second skipped turn start finishes its highlight; that is the point
		/// where the dice preview steps are armed.
		/// </summary>
		[SerializeField] private GameState chooseActionTutorialDicePreviewState;
		/// <summary>
		/// This and the discard button have their Image raycastTarget switched off during the dice
		/// preview lesson, so the player can't click them until OnHideDicePreview switches them
		/// back on.
		/// </summary>
		[SerializeField] private ZoomableInstanceReference diceBagButtonZoomableInstanceReference;
		[SerializeField] private ZoomableInstanceReference discardButtonZoomableInstanceReference;

		[Header("Battle Warning")]
		[SerializeField] private StringEvent OnShowThenHideDialogueCustomizedSaiph;
		/// <summary>
		/// Raised first in OnCorruptedAntiquarianPurified, so no dialogue box is left on screen
		/// over the purification.
		/// </summary>
		[SerializeField] private VoidEvent OnHideAllDialogueBoxes;

		[Header("Disable UI")]
		[SerializeField] private GameObjectReference runesPanelGameObjectReference;

		[Header ("After First Dialogue Sequence")]
		[SerializeField] private DOTweenAnimation bellKeeperDoTweenGoToMooniePosition;
		/// <summary>
		/// Gets the lose dialogue loaded into it when the player runs out of hearts, and has its
		/// box inverted after the first dialogue sequence.
		/// </summary>
		[SerializeField] private UnitDialogue bellKeeperUnitDialogue;
		[SerializeField] private CorruptedAnimalPositioningAnimation corruptedAnimalPositioningAnimation;
		/// <summary>
		/// Start takes the first active animal as the antiquarian, so this list must not be empty
		/// when Start runs; StartTutorialSecondBattle adds the antiquarian to it again.
		/// </summary>
		[SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
		[SerializeField] private TransformReference singleEnemyTransformReference;
		/// <summary>
		/// Read from the reference on every access, so the entry animation goes to wherever the
		/// target transform is at that moment.
		/// </summary>
		private Vector3 singleEnemyPosition => singleEnemyTransformReference.value.position;

		[Header ("Player Lose Game on Tutorial")]
		[SerializeField] private DialogueData bellKeeperDialogueTutorialPlayerLoseGame;

		[Header ("Player Game Object Reference")]
		[SerializeField] private GameObjectReference playerGameObjectReference;

		[Header ("Purified Antiquarian")]
		[SerializeField] private GameObject purifiedAntiquarianGameObject;
		/// <summary>
		/// Added to the antiquarian's current position when the purified sprite is placed on the
		/// second purification.
		/// </summary>
		[SerializeField] private Vector3 purifiedAntiquarianPositionAdjustment;

		[Header("Second Battle")]
		[SerializeField] private float delayToModifyCorruptedAntiquarianCorruptionAndScreenshake = 2.5f;

		[Header ("States")]
		[SerializeField] private DrawDicesState drawDicesState;

		[Header ("Tutorial Setup")]
		[SerializeField] private TutorialSetup tutorialSetup;

        [Header("Game Controller and Save System")]
        [SerializeField] private SaveSystem saveSystem;
		/// <summary>
		/// IsEventDemo decides whether the tutorial ends with the demo new-game path or with a
		/// saved flag and a normal new game.
		/// </summary>
		[SerializeField] private GameController gameController;

		[Header("Achievements")]
		[SerializeField] private AchievementData meissasSaviorAchievementData;

		[Header ("Components")]
		[SerializeField] private DialogueHandler dialogueHandler;
		/// <summary>
		/// Acts as the input blocker: Start and BlockPlayerInput enable it, and each hand-back of
		/// control to the battle disables it again.
		/// </summary>
		[SerializeField] private Canvas dialogueInputCanvas;

		[Header("Runes Tutorial")]
		[SerializeField] private GameObject runeInstancePurifyEnemyTutorialPrefab;
		/// <summary>
		/// The purify and draw overlays are parented under the runes holder, but the convert
		/// overlay goes on the drag canvas so it can move to a die in the hand.
		/// </summary>
		[SerializeField] private GameObject runeInstanceDrawTutorialPrefab;
		[SerializeField] private GameObject runeInstanceConvertTutorialPrefab;
		[SerializeField] private ZoomableInstanceReference endTurnButtonZoomableInstanceReference;
		/// <summary>
		/// activeRuneIndexes decides which rune overlays are needed: index 5 pairs with the draw
		/// overlay, index 3 with the purify overlay, and index 0 with the convert overlay.
		/// </summary>
		[SerializeField] private PlayerCurrentRunes playerCurrentRunes;
		[SerializeField] private CanvasReference onDragCanvasReference;
		[SerializeField] private StringEvent OnShowThenHideDialogueCustomizedPlayer;

		[Header ("SFX")]
		[SerializeField] private EventReference antiquarianScreamingSFX;

		// About Corrupted Antiquarian + Runes Tutorial
		private GameObject playerCorruptionMeterCanvasGameObject;
		/// <summary>
		/// This and the next three fields are filled in Start, either by walking the runes panel
		/// hierarchy or with GameObject.Find, before DisableUIForTutorial hides them.
		/// </summary>
		private GameObject runesHolderGameObject;
		private GameObject noConditionRuneGameObject;
		private GameObject runesDisabledEnabledSpritesGameObject;
		private GameObject optionsFrameGameObject;
		private GameObject diceTrayCanvasGameObject;
		private GameObject endTurnButtonGameObject;
		private Transform corruptedAntiquarianTransform;
		/// <summary>
		/// Start hides it, and ThirteenthDialogueSequenceEnded shows it again for the second
		/// tutorial.
		/// </summary>
		private GameObject corruptedAntiquarianOverCorruption;
		/// <summary>
		/// Stays false through the first battle and becomes true on the first purification; almost
		/// all second-battle logic checks it.
		/// </summary>
		private bool corruptedAntiquarianPurifiedFirstTime;
		/// <summary>
		/// This flag and the next one count the skipped turn starts: the first highlights the hand,
		/// the second starts the dice preview lesson, and any later one highlights the free virtue.
		/// </summary>
		private bool firstSkipPlayerStartTurnActivated;
		private bool secondSkipPlayerStartTurnActivated;
		/// <summary>
		/// Set when the dice preview state is entered. After that, OnStartDrawTurn stops its
		/// first-battle branch, and the dice preview show and hide handlers become active.
		/// </summary>
		private bool dicePreviewSkipNextPlayerTurnActivated;
		/// <summary>
		/// Set by the first OnHideDicePreview, which turns off both dice preview handlers for good.
		/// </summary>
		private bool dicePreviewFirstTimeActivated;
		/// <summary>
		/// Guards the second-battle turn 2 skip so that it happens once.
		/// </summary>
		private bool freeVirtueSkipNextPlayerTurnActivated;
		/// <summary>
		/// Guards the single-die draw override on turn 1 of the second battle, because
		/// choose-action can start several times in one turn.
		/// </summary>
		private bool overrideDiceFirstDrawActionActivated;
		/// <summary>
		/// Makes the hand reorder in OnRollDices run once.
		/// </summary>
		[SerializeField] private bool areaCorruptTutorialDieForLastHandPositionSecondBattleActivated;

		// The warning of this dialogue should only be enabled once per turn (see more in OnStartChooseActionState())
		[SerializeField] private bool purifyEnemyWarningPlayedThisTurn;

		// Tutorial Runes
		[SerializeField] private bool runeInstancePurifyEnemyActionPlayed;
		/// <summary>
		/// Null while no purify overlay exists; the end turn listener creates it, and
		/// OnStartActionsQueueState destroys it.
		/// </summary>
		private GameObject runeInstancePurifyEnemyTutorial;

		/// <summary>
		/// Cleared at each second-battle draw turn and set when a draw rune action reaches
		/// OnStartDrawDiceState, so the draw overlay can come back every turn.
		/// </summary>
		[SerializeField] private bool runeInstanceDrawActionPlayed;
		private GameObject runeInstanceDrawTutorial;

		/// <summary>
		/// While true, no convert overlay is created. It is set from turn 2 when rune 0 is
		/// inactive, and cleared when the count below reaches 5.
		/// </summary>
		[SerializeField] private bool runeInstanceConvertActionPlayed;
		/// <summary>
		/// From turn 4, each draw turn sets this to zero and each choose-action start with rune 0
		/// active adds one; it has to reach 5 before the next draw turn to clear the flag above.
		/// </summary>
		[SerializeField] private int setRuneInstanceConvertActionPlayedCount;
		/// <summary>
		/// Lives only for one choose-action phase, because OnEndChooseActionState destroys it.
		/// </summary>
		private GameObject runeInstanceConvertTutorial;

		private void Start () {
            // Starts _Threshold high, in the same range as the 15 and 20 used later to make the
            // highlight disappear, so no spotlight shows before the first one is animated.
            highlightSpriteRenderer.SetRendererFloat(mpb, "_Threshold", 10);

			// Goes three parents up from the runes panel; this is the same object
			// DisableUIForTutorial hides, and HighlightPlayerCorruptionMeterAndEnableIt shows it
			// again.
			playerCorruptionMeterCanvasGameObject = runesPanelGameObjectReference.value.transform.parent.parent.parent.gameObject;
			// Children 1 and 2 of the runes panel, and child 0 of the holder, are fixed positions
			// in the hierarchy, so reordering those children changes what gets hidden and shown.
			runesHolderGameObject = runesPanelGameObjectReference.value.transform.GetChild(1).gameObject;
			noConditionRuneGameObject = runesHolderGameObject.transform.GetChild(0).gameObject;
			runesDisabledEnabledSpritesGameObject = runesPanelGameObjectReference.value.transform.GetChild(2).gameObject;
			// GameObject.Find returns only active objects, so these lookups must happen before
			// DisableUIForTutorial deactivates them.
			optionsFrameGameObject = GameObject.Find("OptionsFrame");
			diceTrayCanvasGameObject = GameObject.Find("DiceTrayCanvas");
			endTurnButtonGameObject = GameObject.Find("EndTurn");
			// The hiding happens several frames later, so on the first frames the UI is still
			// visible.
			DisableUIForTutorial();

			// Holds input on the dialogue from the very first frame, before any battle control is
			// handed over.
			dialogueInputCanvas.enabled = true;

			corruptedAntiquarianTransform = currentCorruptedAnimals.activeCorruptedAnimals.First().transform;
			// Over-corruption and the purified animation are off for the first battle;
			// StartTutorialSecondBattle turns both back on.
			corruptedAntiquarianTransform.GetComponent<CorruptedAnimalCorruptionStats>().SetDisableOverCorruptionForTutorial(true);
			corruptedAntiquarianTransform.GetComponent<CorruptedAnimalSpriteControl>().SetDisablePurifiedAnimationForTutorial(true);
			// Child 1 of child 1 of the antiquarian; this fixed path must match its prefab.
			corruptedAntiquarianOverCorruption = corruptedAntiquarianTransform.GetChild(1).GetChild(1).gameObject;
			corruptedAntiquarianOverCorruption.SetActive(false);
		}

		private void DisableUIForTutorial() {
			// Waits six frames before hiding anything. TurnAndPlaceTextsHolder is looked up inside
			// the callback, so it must still be active at that point for Find to return it.
			this.InvokeAfterMultipleFrames(6, () => {
				runesPanelGameObjectReference.value.transform.parent.parent.parent.gameObject.SetActive(false);
				// Stops the panel from refreshing the runes and the no-condition rune, so the UI
				// stays hidden until HighlightFreeVirtueAndEnableIt and StartTutorialSecondBattle
				// turn refreshing back on.
				runesPanelGameObjectReference.value.GetComponent<RunesPanel>().SetDisableUpdateRunes(true);
				runesPanelGameObjectReference.value.GetComponent<RunesPanel>().SetDisableUpdateNoConditionRune(true);
				runesHolderGameObject.SetActive(false);
				noConditionRuneGameObject.SetActive(false);
				runesDisabledEnabledSpritesGameObject.SetActive(false);
				GameObject.Find("TurnAndPlaceTextsHolder").SetActive(false);
				optionsFrameGameObject.SetActive(false);
				diceTrayCanvasGameObject.SetActive(false);
				endTurnButtonGameObject.SetActive(false);
			});
		}

        private void SetEndTurnButtonPressedSecondBattleFirstTurn() {
            // Assigns a new ButtonClickedEvent, which replaces the button's whole onClick, so
            // listeners added earlier no longer fire on press.
            var endTurnButton = endTurnButtonZoomableInstanceReference.Value.GetComponent<EndTurnButton>();

            endTurnButton.Button.onClick = new Button.ButtonClickedEvent();
			endTurnButton.Button.onClick.AddListener(() => {
				// The turn ends only when both checks below pass. Example: rune 5 active with no
				// draw rune played, and rune 3 inactive, gives isDrawActionRune false and
				// isPurifyEnemyActionRune true, so the press spawns the draw overlay and the turn
				// does not end.
				bool isDrawActionRune = false;

				if (playerCurrentRunes.activeRuneIndexes.Contains(5) && !runeInstanceDrawActionPlayed) {
					SetIsOnBattleTutorialTwoRuneTutorialStateAndRemoveEndTurnButtonFromNavigation();

					// The null check keeps to one overlay when the button is pressed more than
					// once before the rune is played.
					if (runeInstanceDrawTutorial == null) {
						runeInstanceDrawTutorial = Instantiate(runeInstanceDrawTutorialPrefab, runesHolderGameObject.transform);
					}
				} else {
					isDrawActionRune = true;
				}

				bool isPurifyEnemyActionRune = false;

				if (playerCurrentRunes.activeRuneIndexes.Contains(3) && !runeInstancePurifyEnemyActionPlayed) {
					SetIsOnBattleTutorialTwoRuneTutorialStateAndRemoveEndTurnButtonFromNavigation();

					if (runeInstancePurifyEnemyTutorial == null) {
						runeInstancePurifyEnemyTutorial = Instantiate(runeInstancePurifyEnemyTutorialPrefab, runesHolderGameObject.transform);
					}
				} else {
					isPurifyEnemyActionRune = true;
				}

				if (isDrawActionRune && isPurifyEnemyActionRune) {
					// Only reached once every overlay that was needed has been satisfied; it calls
					// the button's normal end-turn handling.
					endTurnButton.OnEndTurnButtonPressed();
				}
			});
		}

		private void SetIsOnBattleTutorialTwoRuneTutorialStateAndRemoveEndTurnButtonFromNavigation() {
			// Hides the end turn button and sets its first child's scale back to one.
			// OnStartChooseActionState shows the button again once the pending rune actions have
			// been played.
			endTurnButtonGameObject.SetActive(false);
			endTurnButtonGameObject.transform.GetFirstChild().localScale = Vector3.one;

			// Everything below applies only to joystick users: it leaves rune tutorial mode on and
			// takes the end turn button out of the first two vertical navigation lists.
			if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) {
				ReferenceSingleton<InputManager>.Instance.SetIsOnBattleTutorialTwoRuneTutorial(true);
				ReferenceSingleton<InputManager>.Instance.CurrentZoomableInstance.OnMouseExit();
				ReferenceSingleton<InputManager>.Instance.verticalZoomableInstanceList.First().Remove(endTurnButtonZoomableInstanceReference.Value);
				ReferenceSingleton<InputManager>.Instance.verticalZoomableInstanceList[1].Remove(endTurnButtonZoomableInstanceReference.Value);

				// No Condition Rune
				if (playerCurrentRunes.activeRuneIndexes.Contains(5)) {
					// Horizontal index 1 is chosen when rune 5 is active, otherwise index 2.
					ReferenceSingleton<InputManager>.Instance.SetHorizontalIndex(1);
				} else {
					ReferenceSingleton<InputManager>.Instance.SetHorizontalIndex(2);
				}

				// Dice in Hand
				if (ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount() > 0) {
					// Vertical index 1 is used when the hand holds dice, otherwise index 0; focus
					// then moves to the first zoomable instance at those indexes.
					ReferenceSingleton<InputManager>.Instance.SetVerticalIndex(1);
				} else {
					// Deck, Discard and Damaging Turret
					ReferenceSingleton<InputManager>.Instance.SetVerticalIndex(0);
				}

				ReferenceSingleton<InputManager>.Instance.GoToFirstZoomableInstance();
			}
		}

		public void OnCorruptedAntiquarianPurified() {
			OnHideAllDialogueBoxes.Raise();
			
			// A first call happens at the end of the first battle and takes the else branch; any
			// later call shows the purified sprite.
			if (corruptedAntiquarianPurifiedFirstTime) {
				// Disable Purified Animation on Second Battle for Corrupted Antiquarian
				purifiedAntiquarianGameObject.transform.position = corruptedAntiquarianTransform.position + purifiedAntiquarianPositionAdjustment;
				purifiedAntiquarianGameObject.SetActive(true);
				var purifiedAntiquarianSR = purifiedAntiquarianGameObject.GetComponent<Spine.Unity.SkeletonAnimation>();
				// Loops Idle on Spine track 0, and setting MixDuration on that track entry gives a
				// 2.4-second blend from the previous animation.
				purifiedAntiquarianSR.state.SetAnimation(0, "Idle", true);
				purifiedAntiquarianSR.state.GetCurrent(0).MixDuration = 2.4f;

				// Unlock Achievement
				meissasSaviorAchievementData.Unlock();

				// Blocks battle input so the closing dialogue can run.
				dialogueInputCanvas.enabled = true;
			} else {
				// Resets the player's corruption stats as at the end of a battle, before the
				// antiquarian returns.
				playerGameObjectReference.value.GetComponent<PlayerCorruptionStats>().EndOfBattleInitialize();

				// Set before the delayed callback runs, so the draw, choose-action and queue
				// handlers switch to second-battle behaviour straight away.
				corruptedAntiquarianPurifiedFirstTime = true;

				// Input stays blocked through the delay and the scream.
				BlockPlayerInput();

				this.Invoke(delayToModifyCorruptedAntiquarianCorruptionAndScreenshake, () => {
					// Screaming
					var corruptedAntiquarianCorruptionStats = corruptedAntiquarianTransform.GetComponent<CorruptedAnimalCorruptionStats>();
					// Takes minValue from the first starting-corruption entry of the stronger
					// setup and passes that same value as both of the first two arguments.
					int corruptedAntiquarian = tutorialSetup.StrongerCorruptedAntiquarian.StartingCorruptionList.First().minValue;
					corruptedAntiquarianCorruptionStats.ModifyMaxCorruption(corruptedAntiquarian, corruptedAntiquarian, 3);
					ReferenceSingleton<SFXHandler>.Instance.PlaySFX(antiquarianScreamingSFX);
					OnScreenShake.Raise(shakePower, shakeDuration);
				});
			}
		}

		private void BlockPlayerInput() {
			// BlockPlayerInput does not touch joystick inputs; callers that need this disable them
			// separately.
			dialogueInputCanvas.enabled = true;
			endTurnButtonGameObject.SetActive(false);
		}

		public void OnTutorialBattleEnded() {
			// Moves the dialogue on once the tutorial battle ends.
			dialogueHandler.UnlockAndPlayNextDialogue();
		}

		public void OnPlayerLoseAllHeartsOnTutorial() {
			// Loads the lose dialogue and shows it as a regular dialogue box on the bell keeper.
			bellKeeperUnitDialogue.Initialize(bellKeeperDialogueTutorialPlayerLoseGame);
			bellKeeperUnitDialogue.HasDialogueTypeShowDialogueBoxRandomDialogue(DialogueTypeEnum.DIALOGUE);
		}

		// This usage of skipPlayerStartTurn and area is for the sake of modification in the first battle
		public void OnPlayerTurnTutorialStartedSkipPlayerStartTurn() {
			// The time scale is reset on every skipped turn start, before any stage is chosen.
			ReferenceSingleton<GameplayHandler>.Instance.ResetTimeScale();

			if (!firstSkipPlayerStartTurnActivated) {
				firstSkipPlayerStartTurnActivated = true;

				// First stage: waits half a second, then highlights the hand; HighlightPlayerHand
				// plays the next dialogue when its tween ends.
				this.Invoke(0.5f, () => {
					HighlightPlayerHand();
				});
			} else if (!secondSkipPlayerStartTurnActivated) {
				secondSkipPlayerStartTurnActivated = true;

				BlockPlayerInput();
				// Second stage: the bag and discard stop taking clicks until OnHideDicePreview
				// gives them back.
				ToggleDrawPoolAndDiscard(false);

				if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) {
					ReferenceSingleton<InputManager>.Instance.DisableBattleInputs();
				}

				// Passing true skips the automatic dialogue advance in HighLightAnimationDefault,
				// because the threshold callback below advances the dialogue itself after
				// switching state.
				HighLightAnimationDefault(0.421f, 0.13f, 0.2f, 0.4f, true);
				HighLightAnimation("_Threshold", 0.05f, () => {
					// Arming this here turns on OnShowDicePreview and OnHideDicePreview and ends
					// the first-battle turn 2 skip in OnStartDrawTurn.
					dicePreviewSkipNextPlayerTurnActivated = true;
					ReferenceSingleton<GameStateManager>.Instance.SetState(chooseActionTutorialDicePreviewState);
					// Input goes back to the battle so the player can open the dice preview.
					dialogueInputCanvas.enabled = false;
					dialogueHandler.UnlockAndPlayNextDialogue();

					if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) {
						// With a joystick the dialogue is locked again right after it plays, and
						// battle inputs come back for the preview.
						dialogueHandler.SetLockNextDialogue();
						ReferenceSingleton<InputManager>.Instance.EnableBattleInputs();
					}
				});
			} else {
				// Third and later skips: shows and highlights the no-condition rune.
				HighlightFreeVirtueAndEnableIt();
			}
		}

		private void ToggleDrawPoolAndDiscard(bool value) {
			// With raycastTarget false the Image ignores pointer raycasts, so the button can't be
			// clicked with the mouse.
			diceBagButtonZoomableInstanceReference.Value.GetComponent<Image>().raycastTarget = value;
			discardButtonZoomableInstanceReference.Value.GetComponent<Image>().raycastTarget = value;
		}

		private void HighlightFreeVirtueAndEnableIt() {
			// Turns refreshing of the no-condition rune back on before showing it, so it is up to
			// date when revealed; this highlight keeps the automatic dialogue advance.
			runesPanelGameObjectReference.value.GetComponent<RunesPanel>().SetDisableUpdateNoConditionRune(false);
			noConditionRuneGameObject.SetActive(true);
			HighLightAnimationDefault (0.666f, 0.229f, 0.14f, 0.28f);
			HighLightAnimation("_Threshold", 0.1f);
		}

		public void OnStartDrawTurn() {
			// Cleared every draw turn, which limits the purify warning to at most once per turn.
			purifyEnemyWarningPlayedThisTurn = false;

			// Only activate this first feature before Dice Preview tutorial
			if (!dicePreviewSkipNextPlayerTurnActivated) {
				// Only the first battle reaches this branch: on turn 2 it blocks input and sets
				// the skip flag before the dice preview is armed.
				if (playerRunData.CurrentBattle.BattleTurnCounter == 2) {
					BlockPlayerInput();
					playerTurnTutorial.skipPlayerStartTurn = true;
				}
			} else if (corruptedAntiquarianPurifiedFirstTime) {
				// Only activate this if the player has purified the Corrupted Antiquarian
				runeInstancePurifyEnemyActionPlayed = false;
				// Second battle: both rune lessons are re-armed each turn, so the overlays can be
				// requested again on the next end-turn press.
				runeInstanceDrawActionPlayed = false;

				// After three turns, Convert Free Virtue will be disabled. So, this is needed to reset it
				if (playerRunData.CurrentBattle.BattleTurnCounter >= 4) {
					// From turn 4 the count starts again at zero each turn.
					setRuneInstanceConvertActionPlayedCount = 0;
				}

				// Only activate this if it is the first turn of the battle
				if (playerRunData.CurrentBattle.BattleTurnCounter == 1) {
					// Turn 1 of the second battle swaps in the end turn listener that checks the
					// runes.
					SetEndTurnButtonPressedSecondBattleFirstTurn();
				} else if (!freeVirtueSkipNextPlayerTurnActivated && playerRunData.CurrentBattle.BattleTurnCounter == 2) {
					// Only activate this if it is the second turn of the battle and the first time activated
					freeVirtueSkipNextPlayerTurnActivated = true;

					if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) {
						ReferenceSingleton<InputManager>.Instance.DisableBattleInputs();
					}

					// Turn 2 of the second battle, once: input is blocked and the start of the
					// turn is skipped; this is where the later-skip branch highlights the free
					// virtue.
					playerTurnTutorial.skipPlayerStartTurn = true;
					BlockPlayerInput();
				}
			}
		}

		public void OnShowDicePreview() {
			// Only activate this if it is before the first activation of the feature
			if (!dicePreviewFirstTimeActivated && dicePreviewSkipNextPlayerTurnActivated) {
				// Runs on every preview opening until the first hiding. It processes the next
				// dialogue, clears the spotlight with a high threshold and blocks input.
				dialogueHandler.UnlockAndProcessNextDialogue();
				HighLightAnimation("_Threshold", 15);
				BlockPlayerInput();
			}
		}

		public void OnHideDicePreview() {
			// Only activate this if it is the first time activating the feature
			if (!dicePreviewFirstTimeActivated && dicePreviewSkipNextPlayerTurnActivated) {
				// Setting this makes this branch, and the one in OnShowDicePreview, run only once.
				dicePreviewFirstTimeActivated = true;

				if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) {
					ReferenceSingleton<InputManager>.Instance.DisableBattleInputs();
				}

				// After 0.3 seconds the bag and discard take clicks again and the next dialogue
				// plays.
				this.Invoke(0.3f, () => {
					ToggleDrawPoolAndDiscard(true);
					dialogueHandler.UnlockAndPlayNextDialogue();
				});
			}
		}

		public void OnStartEndPlayerTurnState() {
			// Only activate this if the player has purified the Corrupted Antiquarian
			if (corruptedAntiquarianPurifiedFirstTime && playerRunData.CurrentBattle.BattleTurnCounter == 1) {
				// At the end of turn 1 in the second battle, an empty list is passed as the draw
				// override.
				drawDicesState.OverrideDiceDraw(new List<Dice>());
			}
		}

		public void OnStartChooseActionState() {
            // Leaves joystick rune tutorial mode and shows the end turn button again; the checks
            // further down call it once the needed rune actions are done.
            void RuneInstancesPlayed () {
                ReferenceSingleton<InputManager>.Instance.SetIsOnBattleTutorialTwoRuneTutorial(false);
                endTurnButtonGameObject.SetActive(true);
            }

			// The Purify Enemy Action dialogue may appear when the Corrupted Antiquarian is purified or not
			// On that occasion, purifyEnemyWarningPlayedThisTurn is not accounted when the Corrupted Antiquarian is purified
			// That's because I wanted to account the Free Virtue action is executed before the Purify Enemy Action warning dialogue
			if (!purifyEnemyWarningPlayedThisTurn) {
				if (corruptedAntiquarianPurifiedFirstTime) {
					// Second battle: the warning waits until turn 6 and needs
					// runeInstanceConvertActionPlayed true. The first battle warns from turn 4 on.
					if (playerRunData.CurrentBattle.BattleTurnCounter >= 6 && runeInstanceConvertActionPlayed) {
						purifyEnemyWarningPlayedThisTurn = true;
						OnShowThenHideDialogueCustomizedSaiph.Raise(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("PurifyEnemyWarning"));
					}
				} else {
					if (playerRunData.CurrentBattle.BattleTurnCounter >= 4) {
						purifyEnemyWarningPlayedThisTurn = true;
						OnShowThenHideDialogueCustomizedSaiph.Raise(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("PurifyEnemyWarning"));
					}
				}
			}

			// Only activate this if the player has purified the Corrupted Antiquarian
			if (corruptedAntiquarianPurifiedFirstTime) {
				// Only activate this at the beginning of the battle
				if (playerRunData.CurrentBattle.BattleTurnCounter == 1 && !overrideDiceFirstDrawActionActivated) {
					// The override for turn 1 holds exactly one die from the setup, and the flag
					// keeps it to the first choose-action start.
					overrideDiceFirstDrawActionActivated = true;
					List<Dice> dicesToOverrideForDrawFirstTurn = new List<Dice>();
					dicesToOverrideForDrawFirstTurn.Add(tutorialSetup.NonCorruptTutorialDieForDrawFirstTurnSecondBattle);
					drawDicesState.OverrideDiceDraw(dicesToOverrideForDrawFirstTurn);
				}

				// First, it has to be bundled for the player to see the runes and be able to interact with it
				if (!endTurnButtonGameObject.activeInHierarchy) {
					// These two blocks show the button once both needed rune actions are played.
					// Example: runes 5 and 3 active, purify played, draw not played, so neither
					// block calls RuneInstancesPlayed. If rune 5 is inactive, purify alone is
					// enough.
					if (runeInstancePurifyEnemyActionPlayed) {
						if (playerCurrentRunes.activeRuneIndexes.Contains(5)) {
                            if (runeInstanceDrawActionPlayed) {
                                RuneInstancesPlayed();
                            } 
                        } else {
                            RuneInstancesPlayed();
                        }
					}

					if (runeInstanceDrawActionPlayed) {
						if (playerCurrentRunes.activeRuneIndexes.Contains(3)) {
                            if (runeInstancePurifyEnemyActionPlayed) {
                                RuneInstancesPlayed();
                            } 
                        } else {
                            RuneInstancesPlayed();
                        }
					}
				}

				// Only account for Convert Rune Instance if it hasn't been played and if it is not in play
				if (playerRunData.CurrentBattle.BattleTurnCounter >= 4 && playerCurrentRunes.activeRuneIndexes.Contains(0)) {
					// Counts choose-action starts from turn 4 while rune 0 is active;
					// OnStartDrawTurn resets it.
					setRuneInstanceConvertActionPlayedCount++;

					// Disable Convert Rune Instance after 4 turns
					if (setRuneInstanceConvertActionPlayedCount == 5) {
						// Re-arms the convert overlay, so the check at the bottom can spawn it
						// again.
						runeInstanceConvertActionPlayed = false;
					}
				}

				if (playerRunData.CurrentBattle.BattleTurnCounter >= 2 && !runeInstanceConvertActionPlayed && !playerCurrentRunes.activeRuneIndexes.Contains(0)) {
					// From turn 2, an inactive rune 0 marks the convert lesson as done, so no
					// overlay is spawned for it.
					runeInstanceConvertActionPlayed = true;
				}

				if (playerRunData.CurrentBattle.BattleTurnCounter >= 3 && !runeInstanceConvertActionPlayed && playerCurrentRunes.activeRuneIndexes.Contains(0) && runeInstanceConvertTutorial == null) {
					// Stays -1 when no die in the hand has CorruptAction on its first face; the
					// overlay is then skipped.
					int handDiceCounter = -1;

					// Find the index for Area Corrupt Die
					var playerDiceHolder = ReferenceSingleton<PlayerDiceManager>.Instance.PlayerDiceHolder;
					for (int i = 0; i < playerDiceHolder.handDices.Count; i++) {
						// Only the first face is checked, and the loop keeps the last matching
						// index.
						if (playerDiceHolder.handDices[i].Dice.GetDiceFaces().First().BattleAction is CorruptAction) {
							handDiceCounter = i;
						}
					}

					if (handDiceCounter >= 0) {
                        runeInstanceConvertTutorial = Instantiate(runeInstanceConvertTutorialPrefab, onDragCanvasReference.Value.transform);
                        var bellKeeperUnitDialogue = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitDialogue>();
                        // The hide time is set to 5 only around the Raise and put back straight
                        // after, so the 5 applies only if the listener reads it during Raise.
                        var oldOverrideTimeToHideDialogueBox = bellKeeperUnitDialogue.OverrideTimeToHideDialogueBox;
                        bellKeeperUnitDialogue.SetOverrideTimeToHideDialogueBox(5);
                        OnShowThenHideDialogueCustomizedPlayer.Raise(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("MoonieConvertWarning"));
                        bellKeeperUnitDialogue.SetOverrideTimeToHideDialogueBox(oldOverrideTimeToHideDialogueBox);
						// Sends the overlay to the position of the matching die in the hand.
						runeInstanceConvertTutorial.GetComponent<RuneInstanceTutorial>().SetDynamicFinalPosition(playerDiceHolder.handDices[handDiceCounter].transform.position);
					}
				}
			}
		}

		public void OnStartActionsQueueState() {
			// Only activate this if the player has purified the Corrupted Antiquarian
			if (corruptedAntiquarianPurifiedFirstTime && !runeInstancePurifyEnemyActionPlayed && ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance != null && ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance is RuneInstance && ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance.ActionFace.BattleAction is PurifyAction) {
				// A rune instance whose face carries PurifyAction counts as the purify lesson
				// being done, and its overlay is removed at once.
				runeInstancePurifyEnemyActionPlayed = true;

				if (runeInstancePurifyEnemyTutorial != null) {
					Destroy(runeInstancePurifyEnemyTutorial);
				}
			}
		}

		public void OnStartDrawDiceState() {
			// Only activate this if the player has purified the Corrupted Antiquarian
			if (corruptedAntiquarianPurifiedFirstTime && !runeInstanceDrawActionPlayed && ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance != null && ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance is RuneInstance && ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance.ActionFace.BattleAction is DrawAction) {
				// Same as the purify check, for a rune instance with DrawAction, when the draw
				// dice state starts.
				runeInstanceDrawActionPlayed = true;

				if (runeInstanceDrawTutorial != null) {
					Destroy(runeInstanceDrawTutorial);
				}
			}
		}

		// WORKAROUND: Change position of Area Corrupt Tutorial for Last Hand Position in the second battle
		public void OnRollDices() {
			if (corruptedAntiquarianPurifiedFirstTime && playerRunData.CurrentBattle.BattleTurnCounter == 2 && !areaCorruptTutorialDieForLastHandPositionSecondBattleActivated) {
                // Runs once, on turn 2 of the second battle, and matches the die by DiceName
                // against the setup die; the last match is moved to the end of the hand.
                areaCorruptTutorialDieForLastHandPositionSecondBattleActivated = true;
				int handDiceCounter = -1;

				// Find the index for Area Corrupt Die
				var playerDiceHolder = ReferenceSingleton<PlayerDiceManager>.Instance.PlayerDiceHolder;
				for (int i = 0; i < playerDiceHolder.handDices.Count; i++) {
					if (playerDiceHolder.handDices[i].Dice.DiceName == tutorialSetup.AreaCorruptTutorialDieForLastHandPositionSecondBattle.DiceName) {
						handDiceCounter = i;
					}
				}

				playerDiceHolder.handDices.SwitchPlaces(handDiceCounter, playerDiceHolder.handDices.Count - 1);
			}
		}

		public void OnEndChooseActionState () {
			// The convert overlay is destroyed at the end of each choose-action phase, so it is
			// rebuilt only if its conditions hold again.
			if (runeInstanceConvertTutorial != null) {
				Destroy(runeInstanceConvertTutorial);
			}
		}

		// FIRST DIALOGUE SEQUENCE ENDED!
		public void FirstDialogueSequenceEnded() {
			// Joystick battle inputs stay off until StartTutorialBattle turns them on again.
			if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) {
				ReferenceSingleton<InputManager>.Instance.DisableBattleInputs();
			}

			// Starts the bell keeper's DOTween move and inverts its dialogue box.
			bellKeeperDoTweenGoToMooniePosition.DOPlay();
			bellKeeperUnitDialogue.SetInvertedDialogueBox(true);
		}

		// SECOND DIALOGUE SEQUENCE ENDED!
		public void CorruptedAntiquarianEnterSceneAnimation() {
			// Once the antiquarian reaches the single-enemy position, the next dialogue plays
			// together with the scream and the screen shake.
			corruptedAnimalPositioningAnimation.PositioningAnimation(corruptedAntiquarianTransform, singleEnemyPosition, () => {
				dialogueHandler.UnlockAndPlayNextDialogue();
				ReferenceSingleton<SFXHandler>.Instance.PlaySFX(antiquarianScreamingSFX);
				OnScreenShake.Raise(shakePower, shakeDuration);
			});
		}

		// THIRD DIALOGUE SEQUENCE ENDED!
		public void SecondDialogueSequenceEnded() {
			// Start battle with both dialogues on screen
			diceTrayCanvasGameObject.SetActive(true);
			// The turn, dice holder and game state systems are set up before the draw override, so
			// that the override applies to the new battle.
			ReferenceSingleton<TurnManager>.Instance.InitializeBattle();
			ReferenceSingleton<PlayerDiceManager>.Instance.PlayerDiceHolder.InitializeBattle();
			ReferenceSingleton<GameStateManager>.Instance.InitializeBattle();
			
			List<Dice> dicesToOverrideForDrawFirstTurn = new List<Dice>();
			var tutorialDiceToDrawOnFirstTurnInventoryItems = tutorialSetup.TutorialDiceToDrawOnFirstTurnInventoryItems;
			// Each inventory item adds its die amount times. Example: items (A, 2) and (B, 1)
			// build the list A, A, B.
			for (int i = 0; i < tutorialDiceToDrawOnFirstTurnInventoryItems.Count; i++) {
				for (int j = 0; j < tutorialDiceToDrawOnFirstTurnInventoryItems[i].amount; j++) {
					dicesToOverrideForDrawFirstTurn.Add(tutorialDiceToDrawOnFirstTurnInventoryItems[i].dice);
				}
			}
			drawDicesState.OverrideDiceDraw(dicesToOverrideForDrawFirstTurn);
		}

		// FOURTH DIALOGUE SEQUENCE ENDED!
		private void HighlightPlayerHand() {
			// Sets center and size instantly and tweens only _Threshold, unlike
			// HighLightAnimationDefault, which tweens all four.
			highlightSpriteRenderer.SetRendererFloat(mpb, "_CenterX", 0.5f);
			highlightSpriteRenderer.SetRendererFloat(mpb, "_CenterY", 0.13f);
			highlightSpriteRenderer.SetRendererFloat(mpb, "_CircleSizeX", 0.75f);
			highlightSpriteRenderer.SetRendererFloat(mpb, "_CircleSizeY", 0.297f);
			HighLightAnimation("_Threshold", 0.1f, () => {
				// This highlight plays the next dialogue itself when its threshold tween finishes.
				dialogueHandler.UnlockAndPlayNextDialogue();
			});
		}

		// FIFTH DIALOGUE SEQUENCE ENDED!
		public void ThirdDialogueSequenceEnded() {
			HighlightEnemyDie();
		}

		private void HighlightEnemyDie() {
			// HighLightAnimationDefault plays the next dialogue when the size tween finishes, so
			// this step moves on without waiting for a click.
			HighLightAnimationDefault (0.705f, 0.752f, 0.25f, 0.5f);
			HighLightAnimation("_Threshold", 0.05f);
		}

		// SIXTH DIALOGUE SEQUENCE ENDED!
		public void FourthDialogueSequenceEnded() {
			HighlightPlayerDice();
		}

		private void HighlightPlayerDice() {
			// The threshold here becomes 0.1, wider than the 0.05 used for the enemy die.
			HighLightAnimationDefault (0.5f, 0.13f, 0.576f, 0.385f);
			HighLightAnimation("_Threshold", 0.1f);
		}

		// SEVENTH DIALOGUE SEQUENCE ENDED!
		public void FifthDialogueSequenceEnded() {
			HighlightPlayerPurifyDice();
		}

		private void HighlightPlayerPurifyDice() {
			// Purify Action
			HighLightAnimationDefault (0.452f, 0.139f, 0.3f, 0.4f);
			// Narrows the spot to the purify die, going back to a 0.05 threshold.
			HighLightAnimation("_Threshold", 0.05f);
		}

		// EIGHTH DIALOGUE SEQUENCE ENDED!
		public void SixthDialogueSequenceEnded() {
			HighlightPlayerCorruptDice();
		}

		private void HighlightPlayerCorruptDice() {
			// Tweens only _CenterX and keeps the purify highlight's other settings, sliding the
			// spot sideways to the corrupt die before playing the next dialogue.
			HighLightAnimation("_CenterX", 0.556f, () => {
				// Corrupt Action
				dialogueHandler.UnlockAndPlayNextDialogue();
			});
		}

		// NINTH DIALOGUE SEQUENCE ENDED!
		public void SeventhDialogueSequenceEnded() {
			HighlightEnemyCorruptionMeterAndEnableIt();
		}

		private void HighlightEnemyCorruptionMeterAndEnableIt() {
			// Turns the antiquarian object on at this step, before its corruption meter is
			// highlighted.
			corruptedAntiquarianTransform.gameObject.SetActive(true);
			// Threshold is not tweened here, so it keeps the value from the last highlight.
			HighLightAnimationDefault (0.707f, 0.41f, 0.181f, 0.107f);
		}

		// TENTH DIALOGUE SEQUENCE ENDED!
		public void EighthDialogueSequenceEnded() {
			HighlightPlayerCorruptionMeterAndEnableIt();
		}

		private void HighlightPlayerCorruptionMeterAndEnableIt() {
			// Shows the meter canvas, then makes the runes panel refresh the player corruption so
			// the meter shows current values once visible.
			playerCorruptionMeterCanvasGameObject.SetActive(true);
			runesPanelGameObjectReference.value.GetComponent<RunesPanel>().OnUpdatePlayerCorruption();
			HighLightAnimationDefault (0.5f, 0.239f, 0.722f, 0.247f);
			HighLightAnimation("_Threshold", 0.1f);
		}

		// ELEVENTH DIALOGUE SEQUENCE ENDED!
		public void NinthDialogueSequenceEnded() {
			HighlightHearts();
		}

		private void HighlightHearts() {
			// Only moves the spot; the threshold stays as before.
			HighLightAnimationDefault (0.33f, 0.232f, 0.17f, 0.34f);
		}

		// TWELFTH DIALOGUE SEQUENCE ENDED!
		public void TenthDialogueSequenceEnded() {
			StartTutorialBattle();
		}

		private void StartTutorialBattle() {
			// This callback hands control back: the input canvas goes off, the end turn button
			// comes back and the current turn starts, all after the highlight has gone.
			System.Action highLightAnimationCallback = () => {
				dialogueInputCanvas.enabled = false;
				endTurnButtonGameObject.SetActive(true);
				ReferenceSingleton<TurnManager>.Instance.CurrentTurn.OnStartTurn();
			};

			// Make the highlight "disappear"
			HighLightAnimation("_Threshold", 15, highLightAnimationCallback);

			// The joystick flags are set right away, before the threshold tween completes.
			if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) {
				ReferenceSingleton<InputManager>.Instance.SetOnBattleTutorialOne(true);
				ReferenceSingleton<InputManager>.Instance.EnableBattleInputs();
			}
		}

		// THIRTEENTH DIALOGUE SEQUENCE ENDED! (SECOND TUTORIAL)
		public void TwelfthDialogueSequenceEnded() {
			// Starts the turn straight away, with no highlight tween, and hands input back.
			ReferenceSingleton<TurnManager>.Instance.CurrentTurn.OnStartTurn();
			dialogueInputCanvas.enabled = false;
			endTurnButtonGameObject.SetActive(true);

			if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) {
				ReferenceSingleton<InputManager>.Instance.EnableBattleInputs();
			}
		}

		// FOURTEENTH DIALOGUE SEQUENCE ENDEDD! (SECOND TUTORIAL)
		public void ThirteenthDialogueSequenceEnded() {
			// Over-corruption is shown and joystick inputs are turned off while the next
			// highlights play.
			HighlightOverCorruptionAndEnableIt();

			if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) {
				ReferenceSingleton<InputManager>.Instance.DisableBattleInputs();
			}
		}

		private void HighlightOverCorruptionAndEnableIt() {
			// Undoes the hiding from Start.
			corruptedAntiquarianOverCorruption.SetActive(true);
			HighLightAnimationDefault (0.693f, 0.388f, 0.15f, 0.08f);
			HighLightAnimation("_Threshold", 0.1f);
		}

		// FIFTEENTH DIALOGUE SEQUENCE ENDED! (SECOND TUTORIAL)
		public void FourteenthDialogueSequenceEnded() {
			HighlightOverCorruptionAction();
		}

		private void HighlightOverCorruptionAction() {
			// Only moves the spot and keeps the threshold from the over-corruption highlight.
			HighLightAnimationDefault (0.6565f, 0.404f, 0.1f, 0.2f);
		}

		// SIXTEENTH DIALOGUE SEQUENCE ENDED! (SECOND TUTORIAL)
		public void FifteenthDialogueSequenceEnded() {
			HighlightVirtuesAndEnableIt();
		}

		private void HighlightVirtuesAndEnableIt() {
			// Shows the runes holder and its enabled/disabled sprites; the no-condition rune is
			// refreshed separately later.
			runesHolderGameObject.SetActive(true);
			runesDisabledEnabledSpritesGameObject.SetActive(true);
			HighLightAnimationDefault (0.52f, 0.278f, 0.433f, 0.239f);
			HighLightAnimation("_Threshold", 0.1f);
		}

		// SEVENTEENTH DIALOGUE SEQUENCE ENDED! (SECOND TUTORIAL)
		public void SixteenthDialogueSequenceEnded() {
			// Clears the spotlight with threshold 20, then plays the next dialogue when that
			// finishes.
			HighLightAnimation("_Threshold", 20, () => {
				dialogueHandler.UnlockAndPlayNextDialogue();
			});
		}

		// EIGHTEENTH DIALOGUE SEQUENCE ENDED! (SECOND TUTORIAL)
		public void SeventeenthDialogueSequenceEnded() {
			// Runs as a coroutine because the dice bag reset below has to finish before the battle
			// is set up again.
			StartCoroutine(StartTutorialSecondBattle());
		}

		private IEnumerator StartTutorialSecondBattle() {
			// Another Battle
			currentCorruptedAnimals.activeCorruptedAnimals.Add(corruptedAntiquarianTransform.gameObject);
			// Turns back on the over-corruption and purified animation that Start disabled, and
			// gives the antiquarian the stronger setup's first dice.
			corruptedAntiquarianTransform.GetComponent<CorruptedAnimalCorruptionStats>().SetDisableOverCorruptionForTutorial(false);
			corruptedAntiquarianTransform.GetComponent<CorruptedAnimalActivation>().Initialize(tutorialSetup.StrongerCorruptedAntiquarian.DiceList.First());
			corruptedAntiquarianTransform.GetComponent<CorruptedAnimalSpriteControl>().SetDisablePurifiedAnimationForTutorial(false);
			// Runs get refreshed again from this point in the second battle.
			runesPanelGameObjectReference.value.GetComponent<RunesPanel>().SetDisableUpdateRunes(false);
			// yield return on StartCoroutine pauses here until the dice bag reset coroutine has
			// finished.
			yield return StartCoroutine(ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.ResetPlayerDiceBag());

			dialogueInputCanvas.enabled = false;
			endTurnButtonGameObject.SetActive(true);

			ReferenceSingleton<TurnManager>.Instance.InitializeBattle();
			ReferenceSingleton<PlayerDiceManager>.Instance.PlayerDiceHolder.InitializeBattle();
			ReferenceSingleton<GameStateManager>.Instance.InitializeBattle();
			// Game state data is reset after the battle systems are set up again and before the
			// second-battle dice are configured.
			ReferenceSingleton<GameStateManager>.Instance.ResetGameStateSOs();
			tutorialSetup.SetupPlayerTutorialDiceSecondBattle();

			List<Dice> dicesToOverrideForDrawFirstTurn = new List<Dice>();
			var tutorialDiceToDrawOnFirstTurnSecondBattleInventoryItems = tutorialSetup.TutorialDiceToDrawOnFirstTurnSecondBattleInventoryItems;
			// Built the same way as the first battle's list, from the second-battle inventory
			// items.
			for (int i = 0; i < tutorialDiceToDrawOnFirstTurnSecondBattleInventoryItems.Count; i++) {
				for (int j = 0; j < tutorialDiceToDrawOnFirstTurnSecondBattleInventoryItems[i].amount; j++) {
					dicesToOverrideForDrawFirstTurn.Add(tutorialDiceToDrawOnFirstTurnSecondBattleInventoryItems[i].dice);
				}
			}
			drawDicesState.OverrideDiceDraw(dicesToOverrideForDrawFirstTurn);

			if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) {
				// Joystick mode goes from tutorial one to tutorial two before inputs are turned
				// back on.
				ReferenceSingleton<InputManager>.Instance.SetOnBattleTutorialOne(false);
				ReferenceSingleton<InputManager>.Instance.SetOnBattleTutorialTwo(true);
				ReferenceSingleton<InputManager>.Instance.EnableBattleInputs();
			}
		}

		// NINETEENTH DIALOGUE SEQUENCE ENDED! (SECOND TUTORIAL)
		public void EighteenthDialogueSequenceEnded() {
			// Refreshes the no-condition rune before the spot is cleared and control goes back to
			// the player.
			runesPanelGameObjectReference.value.GetComponent<RunesPanel>().UpdateNoConditionRune();
			HighLightAnimation("_Threshold", 20);
			dialogueInputCanvas.enabled = false;
			endTurnButtonGameObject.SetActive(true);

			// The turn starts right away, while the threshold tween is still running.
			ReferenceSingleton<TurnManager>.Instance.CurrentTurn.OnStartTurn();

			if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) {
				ReferenceSingleton<InputManager>.Instance.EnableBattleInputs();
			}
		}

		// TWENTIETH DIALOGUE SEQUENCE ENDED! (SECOND TUTORIAL)
		public void NineteenthDialogueSequenceEnded() {
			EndTutorialAndGoToStartOfRun();
		}

		private void EndTutorialAndGoToStartOfRun() {
			// Make delay to end tutorial with a VFX
			this.Invoke(1f, () => {
                // After a one-second delay, event demo mode takes its own new-game path and does
                // not save the played-tutorial flag.
                if (gameController.IsEventDemo)
                {
                    gameController.NewGameAfterTutorialEventDemo();
                }
                else
                {
                    // Saves that the tutorial was played and turns off joystick tutorial two mode
                    // before the new game starts.
                    saveSystem.SavePlayedTutorial(true);
                    ReferenceSingleton<InputManager>.Instance.SetOnBattleTutorialTwo(false);
                    gameController.NewGame();
                }
            });
		}

		private void HighLightAnimationDefault(float centerX, float centerY, float circleSizeX, float circleSizeY, bool ignoreUnlockAndPlayNextDialogueAfterHighlightAction = false) {
			// The four tweens start together, but the dialogue advance is attached only to the
			// _CircleSizeY tween.
			HighLightAnimation("_CenterX", centerX);
			HighLightAnimation("_CenterY", centerY);
			HighLightAnimation("_CircleSizeX", circleSizeX);
			HighLightAnimation("_CircleSizeY", circleSizeY, () => {
				// Passing true stops this automatic advance, for callers that advance the dialogue
				// in their own callback.
				if (!ignoreUnlockAndPlayNextDialogueAfterHighlightAction) {
					dialogueHandler.UnlockAndPlayNextDialogue();
				}
			});
		}

	}
}
