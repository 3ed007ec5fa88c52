/*
 * Reads Rewired input for player 0 and raw mouse clicks, and tracks whether navigation is in
 * joystick/keyboard mode or mouse mode. Outside battle scenes, a Rewired input delegate flips the
 * mode through InvokeAfterFrame after a mouse press or a keyboard/joystick release. It toggles the
 * pause-menu binding and the UI module's action ids, then saves the choice. Joystick navigation
 * walks either a grid of zoomable rows or a flat target list, both indexed by the shared
 * horizontalIndex, and swaps highlight with OnMouseExit and OnMouseOver. In battle it tweens the
 * current action instance toward targets, and many wrappers forward panel setup to per-panel
 * joystick input components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Astrea.BattleActions;
using DG.Tweening;
using DG.Tweening.Core;
using FMODUnity;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using Rewired;
using Rewired.Integration.UnityUI;
using Rewired.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Astrea
{
    /// <summary>
    /// Other code reaches the single instance through InputManager.Instance, as
    /// EnableRewiredInputModuleForJoystick does itself. Awake runs base.Awake before anything else,
    /// so the singleton registration comes first.
    /// </summary>
    public class InputManager : ReferenceSingleton<InputManager>
    {
        [Header("Save System")]
        [SerializeField] private SaveSystem saveSystem;

        [Header("Pause")]
        [SerializeField] private BoolReference isPaused;

        [Header("Mouse")]
        [SerializeField] private float mouseHoldTimeInSeconds;
        /// <summary>
        /// Minimum distance from OriginalCastPosition that a dragged action instance must exceed
        /// before IsActionInstanceOnCastRange reports true.
        /// </summary>
        [SerializeField] private float noTargetSelectionCastStateMouseRange;
        /// <summary>
        /// Second cast-range test: the instance's y must also be above this value. With the default
        /// of -2.1, a die at y -2.5 never counts, however far it was dragged.
        /// </summary>
        [SerializeField] private float noTargetSelectionDiceTrayCastYPosition = -2.1f;
        /// <summary>
        /// Divisor applied to the mouse world position in GetActionInstanceConvertedPositionMouse;
        /// the default of 1.1 turns x 2.2 into 2.
        /// </summary>
        [SerializeField] private float dicePositioningFactorMouse = 1.1f;
        [SerializeField] private float diceParallaxMovementAdjustmentMouse;
        [SerializeField] private float diceYAdjustmentMouse;
        /// <summary>
        /// Added as a z offset while dragging with the mouse, so a default drag sits at z -1.25
        /// after conversion.
        /// </summary>
        [SerializeField] private float diceDepthWhenDraggingMouse = -1.25f;
        /// <summary>
        /// Divisor used only for dice placed on a target cast space. With the default of 1.052, an
        /// x of 2.104 becomes 2 before the y offset is added.
        /// </summary>
        [SerializeField] private float dicePositioningTargetCastSpaceInstanceFactorMouse = 1.052f;
        [SerializeField] private float diceYAdjustmentTargetCastSpaceInstanceMouse = 0.08f;

        [Header("Joystick")]
        [SerializeField] private float dicePositioningFactorJoystick;
        [SerializeField] private float diceYAdjustmentJoystick;

        [Header("References")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private CurrentCompanions currentCompanions;
        /// <summary>
        /// The dice bag, discard and end turn button references are the instances
        /// AddDiceBagDiscardAndEndTurnButtons places around the dice in the first row.
        /// </summary>
        [SerializeField] private ZoomableInstanceReference diceBagButtonZoomableInstanceReference;
        [SerializeField] private ZoomableInstanceReference discardPoolButtonZoomableInstanceReference;
        [SerializeField] private ZoomableInstanceReference endTurnButtonZoomableInstanceReference;
        [SerializeField] private CameraReference mainCameraReference;
        [SerializeField] private ActionInstanceReference chooseDiceActionInstanceReference;
        [SerializeField] private PlayerCurrentOmens playerCurrentOmens;
        /// <summary>
        /// Heart preview joins the right side of the upper HUD only while its Button is
        /// interactable; the other right-side references are added every time.
        /// </summary>
        [SerializeField] private ZoomableInstanceReference heartPreviewButtonZoomableInstanceReference;
        [SerializeField] private ZoomableInstanceReference dicePoolButtonZoomableInstanceReference;
        [SerializeField] private ZoomableInstanceReference companionPreviewButtonZoomableInstanceReference;
        [SerializeField] private ZoomableInstanceReference mapButtonZoomableInstanceReference;
        [SerializeField] private ZoomableInstanceReference starShardsZoomableInstanceReference;
        [SerializeField] private ZoomableInstanceReference settingsButtonZoomableInstanceReference;
        [SerializeField] private PlayerData playerData;
        [SerializeField] private ZoomableInstanceReference anomalyLevelZoomableInstanceReference;
        [SerializeField] private ZoomableInstanceReference astreaLevelZoomableInstanceReference;

        [Header("Dice Preview")]
        [SerializeField] private DiceEvent OnShowDicePreview;
        [SerializeField] private VoidEvent OnHideDicePreview;
        /// <summary>
        /// Holds the previewed die's ActionOwner while a preview is open, and is set to null when
        /// it closes.
        /// </summary>
        [SerializeField] private GameObjectReference actionDescriptionActionOwnerReference;

        [Header("Action Instance Movement Animation")]
        [SerializeField] private float actionInstanceMovementDuration;
        /// <summary>
        /// Shared parallax value, added as a rightward x offset in each dice position conversion.
        /// </summary>
        [SerializeField] private FloatReference parallaxMovementAmountFloatReference;
        /// <summary>
        /// Its position is the destination used by MoveActionInstanceToDicePlacementCastAction.
        /// </summary>
        [SerializeField] private TransformReference battleActionCastDicePlacementTransformReference;

        [Header("Input Components")]
        [SerializeField] private DicePreviewJoystickInput dicePreviewJoystickInput;
        [SerializeField] private AllDicePanelJoystickInput allDicePanelJoystickInput;
        [SerializeField] private ConfirmDestroyDuplicateForgeRewardJoystickInput confirmDestroyDuplicateForgeRewardJoystickInput;
        [SerializeField] private CompanionPreviewPanelJoystickInput companionPreviewPanelJoystickInput;
        [SerializeField] private MapJoystickInput mapJoystickInput;
        [SerializeField] private BlessingRewardJoystickInput blessingRewardJoystickInput;
        [SerializeField] private UpperHUDJoystickInput upperHUDJoystickInput;
        [SerializeField] private DiceRewardJoystickInput diceRewardJoystickInput;
        [SerializeField] private CompanionRewardJoystickInput companionRewardJoystickInput;
        [SerializeField] private ForgeShopJoystickInput forgeShopJoystickInput;
        [SerializeField] private EpicShopJoystickInput epicShopJoystickInput;
        [SerializeField] private SentinelShopJoystickInput sentinelShopJoystickInput;
        [SerializeField] private ShrineJoystickInput shrineJoystickInput;
        [SerializeField] private MeissaBattleHandlerJoystickInput meissaBattleHandlerJoystickInput;
        [SerializeField] private CorruptedChestBattleHandlerJoystickInput corruptedChestBattleHandlerJoystickInput;
        [SerializeField] private BattleVictoryJoystickInput battleVictoryJoystickInput;
        [SerializeField] private HeartPreviewPanelJoystickInput heartPreviewPanelJoystickInput;
        [SerializeField] private AstreasGateJoystickInput astreasGateJoystickInput;
        [SerializeField] private FinalVictoryDemoCanvasJoystickInput finalVictoryDemoCanvasJoystickInput;
        [SerializeField] private LoseFinalVictoryCanvasJoystickInput loseFinalVictoryCanvasJoystickInput;
        [SerializeField] private TryAgainMainMenuButtonsHolderJoystickInput tryAgainMainMenuButtonsHolderJoystickInput;
        [SerializeField] private VictoryDefeatScorePanelJoystickInput victoryDefeatScorePanelJoystickInput;
        [SerializeField] private UnlockablesPanelJoystickInput unlockablesPanelJoystickInput;
        [SerializeField] private EventJoystickInput eventJoystickInput;
        [SerializeField] private BottledAuroraOmenJoystickInput bottledAuroraOmenJoystickInput;
        [SerializeField] private DropdownJoystickInput dropdownJoystickInput;
        [SerializeField] private RunstatsJoystickInput runstatsJoystickInput;
        [SerializeField] private RunstatsCompanionPreviewJoystickInput runstatsCompanionPreviewJoystickInput;
        [SerializeField] private RunstatsDicePreviewJoystickInput runstatsDicePreviewJoystickInput;
        [SerializeReference] private ControlMapperManagerJoystickInput controlMapperManagerJoystickInput;

        [Header("Events")]
        [SerializeField] private VoidEvent OnUpdateGlyphs;
        /// <summary>
        /// Raised inside the deferred pause step of OptionsButtonPressed, after time is stopped and
        /// battle input is off.
        /// </summary>
        [SerializeField] private VoidEvent OnOptionsButtonPressedAlternative;

        [Header("Joystick Variable")]
        [Space(10)]
        [SerializeField] private BoolReference isJoystickBeingUsedBoolReference;
        /// <summary>
        /// Raised with true when switching to mouse and with false when switching to
        /// joystick/keyboard.
        /// </summary>
        [SerializeField] private BoolEvent OnInputChangedToMouseToggleObjects;

        [Header("Highlight Cursor")]
        [SerializeField] private HighlightCursorCanvas highlightCursorCanvas;

        [Header("Esc")]
        [SerializeField] private VoidEvent OnEscapePress;

        /// <summary>
        /// OptionsButtonPressed and OnResumeButtonPressed invoke only the most recently added
        /// delegate of these, and only in joystick mode. Subscribers must therefore stack in the
        /// order they should take over.
        /// </summary>
        public System.Action OnAfterOptionPressed;
        public System.Action OnAfterResumePressed;

        public bool IsPaused => isPaused.Value;
        public float ActionInstanceMovementDuration => actionInstanceMovementDuration;

        protected float parallaxMovementAmount => parallaxMovementAmountFloatReference.Value;

        public DicePreviewJoystickInput DicePreviewJoystickInput => dicePreviewJoystickInput;

        public MapJoystickInput MapJoystickInput => mapJoystickInput;

        public UpperHUDJoystickInput UpperHUDJoystickInput => upperHUDJoystickInput;

        public SentinelShopJoystickInput SentinelShopJoystickInput => sentinelShopJoystickInput;

        public DropdownJoystickInput DropdownJoystickInput => dropdownJoystickInput;

        /// <summary>
        /// Each read looks up the Rewired action by its fixed numeric id and returns its current
        /// name. Nothing is cached, so renamed actions show up at once.
        /// </summary>
        public string SelectString => Rewired.ReInput.mapping.GetAction(2).name;
        public string CancelString => Rewired.ReInput.mapping.GetAction(3).name;
        public string PlayString => Rewired.ReInput.mapping.GetAction(4).name;
        public string InspectString => Rewired.ReInput.mapping.GetAction(5).name;

        /// <summary>
        /// Lets only one deferred mode switch be pending. It is set before InvokeAfterFrame is
        /// scheduled and cleared inside the callback, so repeated events in between are ignored.
        /// </summary>
        private bool isChangingController;
        /// <summary>
        /// Time scale captured just before pausing. On resume it is restored only when the game
        /// state is neither a battle-speed state nor the choose-action state.
        /// </summary>
        private float previouslyTimeScale;
        /// <summary>
        /// Stays null until FindRewiredStandaloneInputModule finds the EventSystem's module. It
        /// also stays null if that module is not a RewiredStandaloneInputModule, which keeps
        /// HasInputModuleForJoystick false and blocks mode switching.
        /// </summary>
        private RewiredStandaloneInputModule rewiredStandaloneInputModule;
        
        /// <summary>
        /// Written into every module action id in mouse mode, so the module maps no action to
        /// navigation, submit or cancel.
        /// </summary>
        private const int noneId = -1;
        
        /// <summary>
        /// Action ids handed to the UI input module in joystick mode for horizontal, vertical,
        /// submit and cancel.
        /// </summary>
        private const int horizontalId = 0;
        private const int verticalId = 1;
        private const int submitId = 2;
        private const int cancelId = 3;

        /// <summary>
        /// Handle of the hold-window coroutine, so that a new press or an accepted release can stop
        /// it before it finishes.
        /// </summary>
        private Coroutine coroutineDetectMouseHoldAction;
        /// <summary>
        /// Only written and returned by GetMouseInputDragAndDropPointAndClick; it holds the last
        /// result of that check.
        /// </summary>
        private bool input;
        
        /// <summary>
        /// Cache of the player's JoystickMap entries. It is refreshed when a controller connects or
        /// disconnects, because new hardware brings its own maps.
        /// </summary>
        private ControllerMap[] joystickControllerMaps;
        /// <summary>
        /// Rewired player 0, fetched in Awake. Every button and axis query in this class goes
        /// through it, so nothing that polls input may run before Awake.
        /// </summary>
        private Player player;
        public Player Player => player;
        
        /// <summary>
        /// Tween that moves the current action instance. It is killed before each new move so two
        /// tweens never drive the same transform.
        /// </summary>
        private Tween diceMovementTween;
        /// <summary>
        /// True from an accepted mouse press until the hold window ends. While it is true, a second
        /// press is not accepted and a release is not reported.
        /// </summary>
        private bool isHolding;
        /// <summary>
        /// Read by other code through IsBattleInputEnabled. The pause step clears it and resume
        /// sets it again.
        /// </summary>
        [ShowNonSerializedField] private bool isBattleInputEnabled = true;
        [ShowNonSerializedField] private bool isJoystickInteractionEnabled = true;
        
        public bool IsJoystickBeingUsed => isJoystickBeingUsedBoolReference.Value;
        public void SetIsJoysickBeingUsed(bool value) => isJoystickBeingUsedBoolReference.SetValue(value);
        
        [ShowNonSerializedField] private bool dicePreviewOn;
        public bool DicePreviewOn => dicePreviewOn;
        
        private Controller currentController;
        /// <summary>
        /// Lazily resolved: when no controller is stored yet, TryToFindController picks the last
        /// active one, then the first joystick, then the keyboard.
        /// </summary>
        public Controller CurrentController
        {
            get
            {
                if (currentController == null)
                {
                    TryToFindController();
                }
                return currentController;
            }
        }

        public System.Action OnUnhideAction;
        /// <summary>
        /// Number of right-side buttons in the upper HUD row, set by AddUpperHUDToVerticalList.
        /// CalculateNextZoomableOnUpperHUD uses it to find where the right side starts, so that row
        /// must be built before anyone navigates it.
        /// </summary>
        private int rightUpperHUDTotalZoomables;
        /// <summary>
        /// While true, VerifyIfNeedsToChangeController switches nothing and Update does not raise
        /// OnEscapePress. It stays true for 1.5 realtime seconds after the window closes.
        /// </summary>
        private bool isOnWindowControlMapperManager;
        /// <summary>
        /// Pending delayed clear of the control-mapper flag, kept so reopening the window can
        /// cancel it.
        /// </summary>
        private Coroutine coroutineOnCloseWindow;
        
        /// <summary>
        /// When either battle tutorial flag is on, ZoomableInstanceMovement skips the upper HUD
        /// navigation and moves with the plain grid rules.
        /// </summary>
        private bool isOnBattleTutorialOne;
        public bool IsOnBattleTutorialOne => isOnBattleTutorialOne;
        public void SetOnBattleTutorialOne(bool value) => isOnBattleTutorialOne = value;

        private bool isOnBattleTutorialTwo;
        public bool IsOnBattleTutorialTwo => isOnBattleTutorialTwo;
        public void SetOnBattleTutorialTwo(bool value) => isOnBattleTutorialTwo = value;

        private bool isOnBattleTutorialTwoRuneTutorial;
        public bool IsOnBattleTutorialTwoRuneTutorial => isOnBattleTutorialTwoRuneTutorial;
        /// <summary>
        /// Turning the rune tutorial off puts the end turn button back into rows 0 and 1, just
        /// before each row's last entry. That matches where AddDiceBagDiscardAndEndTurnButtons
        /// places it, before discard. For example, [bag, d1, d2, discard] becomes [bag, d1, d2,
        /// endTurn, discard]. The Contains checks stop a second insert, and both rows must already
        /// exist.
        /// </summary>
        public void SetIsOnBattleTutorialTwoRuneTutorial(bool value)
        {
            if (!value)
            {
                // A false-to-false call returns here, so turning off an inactive tutorial leaves
                // the rows untouched.
                if (!isOnBattleTutorialTwoRuneTutorial) return;

                if (!verticalZoomableInstanceList.First().Contains(endTurnButtonZoomableInstanceReference.Value))
                {
                    verticalZoomableInstanceList.First().Insert(verticalZoomableInstanceList.First().Count - 1, endTurnButtonZoomableInstanceReference.Value);
                }

                if (!verticalZoomableInstanceList[1].Contains(endTurnButtonZoomableInstanceReference.Value))
                {
                    verticalZoomableInstanceList[1].Insert(verticalZoomableInstanceList[1].Count - 1, endTurnButtonZoomableInstanceReference.Value);
                }
            }
            
            isOnBattleTutorialTwoRuneTutorial = value;
        }
        
        public bool IsBattleInputEnabled => isBattleInputEnabled;
        public bool IsJoystickInteractionEnabled => isJoystickInteractionEnabled;
        public void SetJoystickInteractionEnabled(bool value) => isJoystickInteractionEnabled = value;
        public void EnableBattleInputs() => isBattleInputEnabled = true;
        public void DisableBattleInputs() => isBattleInputEnabled = false;
        /// <summary>
        /// Battle input is always re-enabled, but joystick interaction is re-enabled only in
        /// joystick mode. With useDelay, both happen after 0.25 seconds through InvokeRealtime, and
        /// IsJoystickBeingUsed is read when the delayed call runs, not when it is scheduled.
        /// </summary>
        public void EnableInteractionJoystick(bool useDelay = false)
        {
            if (useDelay)
            {
                InvokeAlternatives.InvokeRealtime(CoroutineHandler.Instance, 0.25f, () =>
                {
                    EnableBattleInputs();
                    if (IsJoystickBeingUsed)
                    {
                        SetJoystickInteractionEnabled(true);
                    }
                });
            }
            else
            {
                EnableBattleInputs();
                if (IsJoystickBeingUsed)
                {
                    SetJoystickInteractionEnabled(true);
                }
            }
        }
        /// <summary>
        /// Mirror of EnableInteractionJoystick without a delay. In mouse mode the joystick
        /// interaction flag is left as it was.
        /// </summary>
        public void DisableInteractionJoystick()
        {
            DisableBattleInputs();
            if (IsJoystickBeingUsed)
            {
                SetJoystickInteractionEnabled(false);
            }
        }

        public bool IsPauseOrIsJoystickNotBeingUsed() => (IsPaused || !IsJoystickBeingUsed);
        public bool IsJoystickBeingUsedDynamicInput() => IsJoystickBeingUsed;

        /// <summary>
        /// Only sets the shared flag; time scale and music are handled by the button methods.
        /// </summary>
        public void SetPauseGame(bool value) => isPaused.SetValue(value);

        public bool HasInputModuleForJoystick() => rewiredStandaloneInputModule != null;
        /// <summary>
        /// Coroutine that puts the UI module into joystick mode. It clears the EventSystem
        /// selection, waits for the module to be found, and enables the pause-menu binding. It then
        /// assigns the navigation, submit and cancel ids, makes sure a controller is stored, and
        /// raises OnUpdateGlyphs. ChangeToKeyboardOrJoystick runs it through CoroutineHandler.
        /// </summary>
        public IEnumerator EnableRewiredInputModuleForJoystick()
        {
            EventSystem.current.SetSelectedGameObject(null);
            // Setting the action ids needs the module reference, which Start's polling coroutine
            // may not have found yet. Waiting here prevents assigning to a null module.
            yield return new WaitUntil(() => InputManager.Instance.HasInputModuleForJoystick());
            
            SetEnabledJoystickControllerMap(true);
            
            rewiredStandaloneInputModule.HorizontalActionId = horizontalId;
            rewiredStandaloneInputModule.VerticalActionId = verticalId;
            rewiredStandaloneInputModule.SubmitActionId = submitId;
            rewiredStandaloneInputModule.CancelActionId = cancelId;

            if (currentController == null)
            {
                TryToFindController();
            }
            
            OnUpdateGlyphs.Raise();
        }

        /// <summary>
        /// Unlike the enable path this does not wait for the module, so
        /// rewiredStandaloneInputModule must already be set. TryToChangeToMouse checks
        /// HasInputModuleForJoystick before it ever schedules the switch.
        /// </summary>
        public void DisableRewiredInputModuleForJoystick()
        {
            SetEnabledJoystickControllerMap(false);
            
            rewiredStandaloneInputModule.HorizontalActionId = noneId;
            rewiredStandaloneInputModule.VerticalActionId = noneId;
            rewiredStandaloneInputModule.SubmitActionId = noneId;
            rewiredStandaloneInputModule.CancelActionId = noneId;
        }
        
        /// <summary>
        /// Polls once per frame until the EventSystem reports an input module, then stores it with
        /// an as-cast, which leaves null for a different module type.
        /// </summary>
        private IEnumerator FindRewiredStandaloneInputModule()
        {
            while (EventSystem.current.currentInputModule == null)
            {
                yield return null;
            }
            rewiredStandaloneInputModule = EventSystem.current.currentInputModule as RewiredStandaloneInputModule;
        }

        /// <summary>
        /// The row at verticalIndex itself, not a separate list, so changes made through it change
        /// the grid.
        /// </summary>
        public List<ZoomableInstance> horizontalZoomableInstanceList => verticalZoomableInstanceList[verticalIndex];
        /// <summary>
        /// Navigation grid: each inner list is one row, appended in call order by the Add...
        /// methods. Pressing up raises verticalIndex, so later rows count as higher, and the upper
        /// HUD row is expected last when present.
        /// </summary>
        public List<List<ZoomableInstance>> verticalZoomableInstanceList = new List<List<ZoomableInstance>>();
        /// <summary>
        /// Does no bounds check on either index. HasCurrentZoomableInstance below checks that the
        /// row exists and is non-empty, but not that horizontalIndex is within it.
        /// </summary>
        public ZoomableInstance CurrentZoomableInstance => horizontalZoomableInstanceList[horizontalIndex];
        public bool HasCurrentZoomableInstance => verticalZoomableInstanceList != null && verticalZoomableInstanceList.Count > 0 && verticalIndex < verticalZoomableInstanceList.Count && verticalZoomableInstanceList[verticalIndex].Count > 0;
        /// <summary>
        /// Target mode reuses horizontalIndex, so ClearTargetInstanceVerticalList resets it to 0
        /// before targets are added.
        /// </summary>
        public List<TargetInstance> horizontalTargetInstanceList = new List<TargetInstance>();
        public TargetInstance CurrentTargetInstance => horizontalTargetInstanceList[horizontalIndex];
        
        [ShowNonSerializedField] private int horizontalIndex;
        public int HorizontalIndex => horizontalIndex;
        public void SetHorizontalIndex(int index) => horizontalIndex = index;

        private int previousHorizontalIndex = -1;
        /// <summary>
        /// If SetPreviousHorizontalIndex saved an index, the saved value wins once and the argument
        /// is ignored; -1 means nothing is saved. For example, saving at 3 and then calling this
        /// with 0 gives 3, and a second call with 0 gives 0.
        /// </summary>
        public void SetHorizontalIndexWithPreviousCheck(int index)
        {
            if (previousHorizontalIndex != -1)
            {
                horizontalIndex = previousHorizontalIndex;
                previousHorizontalIndex = -1;
                return;
            }

            horizontalIndex = index;
        }

        public void SetPreviousHorizontalIndex() => previousHorizontalIndex = horizontalIndex;

        [ShowNonSerializedField] private int verticalIndex;
        public int VerticalIndex => verticalIndex;
        public void SetVerticalIndex(int index) => verticalIndex = index;

        private int previousVerticalIndex = -1;
        /// <summary>
        /// Same one-shot restore as the horizontal version, using previousVerticalIndex with -1 as
        /// empty.
        /// </summary>
        public void SetVerticalIndexWithPreviousCheck(int index)
        {
            if (previousVerticalIndex != -1)
            {
                verticalIndex = previousVerticalIndex;
                previousVerticalIndex = -1;
                return;
            }

            verticalIndex = index;
        }

        public void SetPreviousVerticalIndex() => previousVerticalIndex = verticalIndex;
        /// <summary>
        /// Drops both saved indexes, so the next ...WithPreviousCheck calls use their arguments.
        /// </summary>
        public void ResetPreviousIndexes()
        {
            previousHorizontalIndex = -1;
            previousVerticalIndex = -1;
        }
        
        // Deadzone axis value, for the axis to active when released, increasing value 
        public float deadZone = 1;

        /// <summary>
        /// Filled only by InitializeDiceAndVirtuesButtons, which Start calls in battle scenes:
        /// eight dice entries and seven virtue entries, where entry i polls slot i+1. Each entry is
        /// a lambda that polls player live when called.
        /// </summary>
        public List<Func<bool>> GetDiceButtonUpInputs = new List<Func<bool>>();
        public List<Func<bool>> GetVirtuesButtonUpInputs = new List<Func<bool>>();
        
        /// <summary>
        /// Order matters: player must exist before the map cache, controller lookup and input
        /// delegate use it. The connect and disconnect handlers keep the joystick maps current
        /// afterwards.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            player = ReInput.players.GetPlayer(0);

            ReInput.ControllerConnectedEvent += OnControllerConnected;
            ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
            
            TryToFindJoystickControllerMap();
            if (IsJoystickBeingUsed)
            {
                TryToFindController();
            }

            SetupOnInputTypeChangedSystem();
        }
        
        /// <summary>
        /// Starts the module search, clears any pause left in the shared flag, and builds the
        /// battle button lists only in battle scenes.
        /// </summary>
        void Start()
        {
            StartCoroutine(FindRewiredStandaloneInputModule());
            SetPauseGame(false);

            if (GameScenesUtils.IsBattleScene())
            {
                InitializeDiceAndVirtuesButtons();
            }
        }
        /// <summary>
        /// The connect and disconnect events are static on ReInput, so they are removed here to
        /// stop them calling into a destroyed instance. The stored delegate is removed from the
        /// player by the same reference.
        /// </summary>
        private void OnDestroy()
        {
            ReInput.ControllerConnectedEvent -= OnControllerConnected;
            ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
            if (player != null && onInputTypeChanged != null)
            {
                player.RemoveInputEventDelegate(onInputTypeChanged);
            }
        }

        private void OnControllerDisconnected(ControllerStatusChangedEventArgs obj) => SetupJoystickMaps();
        private void OnControllerConnected(ControllerStatusChangedEventArgs obj) => SetupJoystickMaps();

        /// <summary>
        /// Re-reads the maps, because a newly connected controller brings new ones, and then sets
        /// the pause-menu binding to match the current mode.
        /// </summary>
        private void SetupJoystickMaps()
        {
            TryToFindJoystickControllerMap();
            
            if (IsJoystickBeingUsed)
            {
                SetEnabledJoystickControllerMap(true);
            }
            else
            {
                SetEnabledJoystickControllerMap(false);
            }
        }

        /// <summary>
        /// Only mouse mode reaches the escape check. Releasing the settings/back action raises
        /// OnEscapePress unless the control-mapper window flag is set.
        /// </summary>
        void Update()
        {
            if (IsJoystickBeingUsed) return;

            if (GetSettingsBackButtonUp() && !isOnWindowControlMapperManager)
            {
                OnEscapePress.Raise();
            }
        }

        /// <summary>
        /// Keeps only JoystickMap entries from all of the player's maps; keyboard and mouse maps
        /// are dropped.
        /// </summary>
        private void TryToFindJoystickControllerMap()
        {
            // get the joystick maps applicable to the joystick
            joystickControllerMaps = player.controllers.maps.GetAllMaps().Where(a => a is JoystickMap).ToArray();
        }
        
        /// <summary>
        /// Changes only the UIPauseMenu button binding in each cached joystick map: enabled for
        /// joystick mode, disabled for mouse mode. Maps without that binding are skipped, and every
        /// other binding keeps its state.
        /// </summary>
        private void SetEnabledJoystickControllerMap(bool value)
        {
            if (joystickControllerMaps == null)
            {
                TryToFindJoystickControllerMap();
            }
            
            if (joystickControllerMaps != null && joystickControllerMaps.Length > 0)
            {
                for (int i = 0; i < joystickControllerMaps.Length; i++)
                {
                    var actionId = (int)(RewiredConsts.Action.UIPauseMenu);
                    var actionElementMap = joystickControllerMaps[i].ButtonMaps.FirstOrDefault(a => a.actionId == actionId);

                    if (actionElementMap != null)
                    {
                        actionElementMap.enabled = value;
                    }
                }
            }
        }

        /// <summary>
        /// Fallback order is the last active controller, then the first connected joystick, then
        /// the keyboard. The result is therefore non-null as long as Rewired supplies a keyboard.
        /// </summary>
        private void TryToFindController()
        {
            currentController = player.controllers.GetLastActiveController();

            // No Controller found all together 
            if (currentController == null)
            {
                if (player.controllers.joystickCount > 0)
                {
                    currentController = player.controllers.Joysticks[0];
                }
                else
                {
                    currentController = player.controllers.Keyboard;
                }
            }
        }

        #region InputType
        
        /// <summary>
        /// Kept in a field so OnDestroy can remove exactly this delegate.
        /// </summary>
        private Action<InputActionEventData> onInputTypeChanged;

        /// <summary>
        /// Registers one delegate on Rewired's Update loop with no action filter. Each input event
        /// first checks whether the mode should change, and in joystick mode it also checks whether
        /// glyphs must switch hardware type.
        /// </summary>
        private void SetupOnInputTypeChangedSystem()
        {
            onInputTypeChanged = (updateLoop) =>
            {
                VerifyIfNeedsToChangeController(updateLoop);

                if (IsJoystickBeingUsed)
                {
                    VerifyGlyphsForJoystickOrKeyboard(updateLoop);
                }
            };
			
            player.AddInputEventDelegate(onInputTypeChanged, UpdateLoopType.Update);
        }

        /// <summary>
        /// No mode switching happens in battle scenes or while the control-mapper flag is set.
        /// Otherwise joystick mode looks for a mouse press, and mouse mode looks for a keyboard or
        /// joystick release.
        /// </summary>
        private void VerifyIfNeedsToChangeController(InputActionEventData updateLoop)
        {
            if (GameScenesUtils.IsBattleScene() || isOnWindowControlMapperManager) return;

            if (IsJoystickBeingUsed)
            {
                TryToChangeToMouse();
            }
            else
            {
                TryToChangeToJoystickOrKeyboard(updateLoop);
            }
        }

        /// <summary>
        /// Any mouse button in joystick mode schedules a switch to mouse, but only once the UI
        /// module is known. The this == null check uses Unity's destroyed-object comparison, so the
        /// callback does nothing if the manager was destroyed before it ran.
        /// </summary>
        private void TryToChangeToMouse()
        {
            if (player.controllers.Mouse.GetAnyButton() && HasInputModuleForJoystick())
            {
                if (isChangingController) return;
                
                isChangingController = true;
                InvokeAlternatives.InvokeAfterFrame(CoroutineHandler.instance, () =>
                {
                    if (this == null) return;

                    ChangeToMouse();
                    isChangingController = false;
                    saveSystem.SaveControls(Consts.SaveFile.ControlsData.Instance.Mouse);
                });
            }
        }

        /// <summary>
        /// Only a button release from a keyboard or joystick source counts, so holding a key does
        /// not flip the mode repeatedly.
        /// </summary>
        private void TryToChangeToJoystickOrKeyboard(InputActionEventData updateLoop)
        {
            if ((updateLoop.IsCurrentInputSource(ControllerType.Keyboard) || updateLoop.IsCurrentInputSource(ControllerType.Joystick)) && HasInputModuleForJoystick())
            {
                if (isChangingController) return;
                if (!updateLoop.GetButtonUp()) return;

                // Pause-menu and settings releases are excluded, so opening those from the
                // keyboard does not move the game out of mouse mode.
                if (updateLoop.actionId == (int)RewiredConsts.Action.UIPauseMenu ||
                    updateLoop.actionId == (int)RewiredConsts.Action.UISettings)
                {
                    return;
                }
                
                isChangingController = true;
                InvokeAlternatives.InvokeAfterFrame(CoroutineHandler.Instance, () =>
                {
                    ChangeToKeyboardOrJoystick();
                    isChangingController = false;
                    saveSystem.SaveControls(Consts.SaveFile.ControlsData.Instance.Joystick);
                });
            }
        }
        
        /// <summary>
        /// Compares the hardwareTypeGuid of the event's first input source with the stored
        /// controller. Switching from a keyboard to a gamepad gives different GUIDs, so glyphs
        /// refresh. A second press on the same gamepad matches and does nothing.
        /// </summary>
        private void VerifyGlyphsForJoystickOrKeyboard(InputActionEventData updateLoop)
        {
            if (updateLoop.IsCurrentInputSource(ControllerType.Keyboard) || updateLoop.IsCurrentInputSource(ControllerType.Joystick))
            {
                if (currentController == null)
                {
                    TryToFindController();
                }
                
                Controller temporaryController = updateLoop.GetCurrentInputSources().First().controller; 
                Guid hardwareGuid = temporaryController.hardwareTypeGuid;
                
                if (currentController.hardwareTypeGuid != hardwareGuid) 
                {
                    currentController = temporaryController;
                    OnUpdateGlyphs.Raise();
                }
            }
        }

        /// <summary>
        /// Sets the mode flag first, so listeners and the coroutine see joystick mode. The module
        /// setup runs as a coroutine because it may have to wait for the module.
        /// </summary>
        public void ChangeToKeyboardOrJoystick()
        {
            SetIsJoysickBeingUsed(true);
            OnInputChangedToMouseToggleObjects.Raise(false);
            CoroutineHandler.instance.Run(EnableRewiredInputModuleForJoystick());
        }

        /// <summary>
        /// Takes effect at once: the flag is cleared, mouse-only objects are toggled on, and the
        /// module's action ids become -1.
        /// </summary>
        public void ChangeToMouse()
        {
            SetIsJoysickBeingUsed(false);
            OnInputChangedToMouseToggleObjects.Raise(true);
            DisableRewiredInputModuleForJoystick();
        }
        
        #endregion

        #region Any Inputs

        /// <summary>
        /// True on any frame in which any of the player's buttons is released.
        /// </summary>
        public bool GetAnyInput() => player.GetAnyButtonUp();

        public bool GetSelectButtonUp() => player.GetButtonUp((int)RewiredConsts.Action.UIChoose);
        public bool GetSelectButtonDown() => player.GetButtonDown((int)RewiredConsts.Action.UIChoose);
        public bool GetCancelButtonUp() => player.GetButtonUp((int)RewiredConsts.Action.UICancel);
        public bool GetCancelButtonDown() => player.GetButtonDown((int)RewiredConsts.Action.UICancel);
        public bool GetPlayButtonUp() => player.GetButtonUp((int)RewiredConsts.Action.UIPlay);
        public bool GetInspectButtonUp() => player.GetButtonUp((int)RewiredConsts.Action.UIInspect);
        /// <summary>
        /// True if any one of select, cancel, inspect or play is released this frame.
        /// </summary>
        public bool GetConfirmCanceInspectOrPlayButtonUp() => GetSelectButtonUp() || GetCancelButtonUp() || GetInspectButtonUp() || GetPlayButtonUp();
        
        /// <summary>
        /// On a cancel release, the movement tween is killed before the instance handles the
        /// cancel, so the tween stops driving its transform.
        /// </summary>
        public void GetCancelButtonUpCancelBattleAction(ActionInstance actionInstance)
        {
            if (GetCancelButtonUp())
            {
                KillActionInstanceMovementTween();
                actionInstance.JoystickActionCanceled();
            }
        }
        
        public bool GetLeftShoulderButtonUp() => player.GetButtonUp((int)RewiredConsts.Action.ShoulderLeft);
        public bool GetRightShoulderButtonUp() => player.GetButtonUp((int)RewiredConsts.Action.ShoulderRight);
        
        public bool GetLeftShoulderButtonDown() => player.GetButtonDown((int)RewiredConsts.Action.ShoulderLeft);
        public bool GetRightShoulderButtonDown() => player.GetButtonDown((int)RewiredConsts.Action.ShoulderRight);
        
        public bool GetStartButtonUp() => player.GetButtonUp((int)RewiredConsts.Action.UIPauseMenu);
        public bool GetStartButtonDown() => player.GetButtonDown((int)RewiredConsts.Action.UIPauseMenu);
        #endregion

        #region Joystick Axis Inputs
        
        // Axis with repeating
        public bool GetHorizontalAxisRight() => GetAxis((int)RewiredConsts.Action.UIHorizontalAxis) >= deadZone;
        /// <summary>
        /// Like the right check, a repeating frame reads as ±1 after rounding, so with the default
        /// deadZone of 1 any tilt in the direction passes.
        /// </summary>
        public bool GetHorizontalAxisLeft() => GetAxis((int)RewiredConsts.Action.UIHorizontalAxis) <= -deadZone;
        public bool GetVerticalAxisUp() => GetAxis((int)RewiredConsts.Action.UIVerticalAxis) >= deadZone;
        public bool GetVerticalAxisDown() => GetAxis((int)RewiredConsts.Action.UIVerticalAxis) <= -deadZone;

        /// <summary>
        /// True if any of the four directions fires this frame.
        /// </summary>
        public bool GetAxisInput() => GetHorizontalAxisRight() || GetHorizontalAxisLeft() || GetVerticalAxisUp() || GetVerticalAxisDown();
        /// <summary>
        /// Returns the axis value only on frames Rewired reports as repeating for the action, and 0
        /// otherwise. A held stick therefore produces discrete steps instead of a move every frame.
        /// </summary>
        private float GetAxis(int actionName)
        {
            if (player.GetButtonRepeating(actionName))
            {
                return GetAxisValue(actionName);
            }
            return 0;
        }
        /// <summary>
        /// Rounds away from zero to a whole step: 0.3 becomes 1, -0.05 becomes -1, and 0 stays 0.
        /// Any non-zero reading thus meets a deadZone of 1.
        /// </summary>
        private float GetAxisValue(int actionName)
        {
            var axisValue = player.GetAxis(actionName);
            if(axisValue > 0)
            {
                axisValue = Mathf.CeilToInt(axisValue);
            }
            else if (axisValue < 0)
            {
                axisValue = Mathf.FloorToInt(axisValue);
            }

            return axisValue;
        }
        #endregion
        
        #region Zoomable Instance/Cast Space Instance/Target Instance Inputs
        
        /// <summary>
        /// Handles at most one direction per call, in the order up, down, right, left. It returns
        /// true when a direction fired, even if the move was then blocked at an edge.
        /// </summary>
        public bool ZoomableInstanceInput(bool hasUpperHUD = false)
        {
            bool axisInput = false;

            if (GetVerticalAxisUp())
            {
                ZoomableInstanceMovement(false, 1, hasUpperHUD);
                axisInput = true;
            } 
            else if (GetVerticalAxisDown())
            {
                ZoomableInstanceMovement(false, -1, hasUpperHUD);
                axisInput = true;
            } 
            else if (GetHorizontalAxisRight())
            {
                ZoomableInstanceMovement(true, 1, hasUpperHUD);
                axisInput = true;
            } 
            else if (GetHorizontalAxisLeft())
            {
                ZoomableInstanceMovement(true, -1, hasUpperHUD);
                axisInput = true;
            }

            return axisInput;
        }

        /// <summary>
        /// Target selection moves only left and right along the flat target list.
        /// </summary>
        public void TargetInstanceInput()
        {
            if (GetHorizontalAxisRight())
            {
                TargetInstanceMovement(1);
            }
            else if (GetHorizontalAxisLeft())
            {
                TargetInstanceMovement(-1);
            }
        }
        
        #endregion

        #region Mouse

        /// <summary>
        /// The click check runs before beforeRaycastCheck is tested, so the hold state still
        /// advances when the caller suppresses the raycast. On a click, the first UI raycast result
        /// is passed to mouseInputAction; with no UI hit, the optional fallback runs instead.
        /// </summary>
        public void MouseInput(Action<GameObject> mouseInputAction, Action noValidRaycastMouseInputAction = null, bool beforeRaycastCheck = true)
        {
            if (GetMouseInputDragAndDropPointAndClick())
            {
                if (!beforeRaycastCheck) return;
                
                List<RaycastResult> raycastResults = MouseInputUtility.GetUIObjectsOverMouse();
                if (raycastResults.Count > 0)
                {
                    RaycastResult raycastResult = raycastResults.First();
                    mouseInputAction(raycastResult.gameObject);
                }
                else
                {
                    if (noValidRaycastMouseInputAction != null)
                    {
                        noValidRaycastMouseInputAction();
                    }
                }
            }
        }
        
        /// <summary>
        /// Same click gate, but the whole raycast list is handed over, even when it is empty.
        /// </summary>
        public void MouseInputRaycastResults(Action<List<RaycastResult>> mouseInputAction, bool beforeRaycastCheck)
        {
            if (GetMouseInputDragAndDropPointAndClick())
            {
                if (!beforeRaycastCheck) return;
                
                List<RaycastResult> raycastResults = MouseInputUtility.GetUIObjectsOverMouse();
                mouseInputAction(raycastResults);
            }
        }

        /// <summary>
        /// With no current action instance, a press counts and starts the hold window. With one,
        /// only a release after the window counts. For example, with a hold time of 0.2 s, a
        /// release at 0.1 s returns false, and a release after 0.2 s returns true.
        /// </summary>
        private bool GetMouseInputDragAndDropPointAndClick()
        {
            if (ReferenceSingleton<BattleHandler>.instance.CurrentActionInstance == null)
            {
                input = GetHoldAction();
            }
            else
            {
                input = GetReleaseAction();
            }
            return input;
        }

        /// <summary>
        /// A press during an open window is ignored because isHolding is still true. Otherwise any
        /// earlier hold coroutine is stopped before a fresh one starts.
        /// </summary>
        private bool GetHoldAction()
        {
            if (Input.GetMouseButtonDown(0) && !isHolding)
            {
                isHolding = true;

                if (coroutineDetectMouseHoldAction != null)
                {
                    StopCoroutine(coroutineDetectMouseHoldAction);
                    coroutineDetectMouseHoldAction = null;
                }
                coroutineDetectMouseHoldAction = StartCoroutine(EnableReleaseActionAfterSecondsRoutine(mouseHoldTimeInSeconds));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports a release only after the hold window has ended, and stops any hold coroutine
        /// still stored.
        /// </summary>
        private bool GetReleaseAction()
        {
            if (!isHolding && Input.GetMouseButtonUp(0))
            {
                if (coroutineDetectMouseHoldAction != null)
                {
                    StopCoroutine(coroutineDetectMouseHoldAction);
                    coroutineDetectMouseHoldAction = null;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Waits in realtime, so the window still ends while Time.timeScale is 0. It clears its own
        /// handle so later code does not stop a finished coroutine.
        /// </summary>
        private IEnumerator EnableReleaseActionAfterSecondsRoutine(float timeInSeconds)
        {
            yield return new WaitForSecondsRealtime(timeInSeconds);
            isHolding = false;
            coroutineDetectMouseHoldAction = null;
        }
        
        /// <summary>
        /// Both conditions must hold: the instance is farther than the range from its original cast
        /// position, and it is above the tray y threshold. With a range of 1 and an original
        /// position of (0,-3), a die at (0,-1.5) is 1.5 away and above -2.1, so it returns true. At
        /// (0,-2.5) it is only 0.5 away, so it returns false.
        /// </summary>
        public bool IsActionInstanceOnCastRange()
        {
            ActionInstance currentActionInstance = ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance;
            if (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance != null)
            {
                Vector3 currentPosition = currentActionInstance.transform.position;
                
                if (Vector3.Distance(currentPosition, currentActionInstance.OriginalCastPosition) > noTargetSelectionCastStateMouseRange
                    && currentPosition.y > noTargetSelectionDiceTrayCastYPosition)
                {
                    return true;
                }
                
                return false;
            }


            return false;
        }

        /// <summary>
        /// One-shot closer for whatever UI is currently open. CheckOpenedUICloseIt invokes it and
        /// then clears it.
        /// </summary>
        public System.Action OpenedUICloseItAction;

        [SerializeField] private Astrea.GameStates.OnMouseRightClickPreviewDice onMouseRightClickPreviewDice;

        public Astrea.GameStates.OnMouseRightClickPreviewDice OnMouseRightClickPreviewDice => onMouseRightClickPreviewDice;

        /// <summary>
        /// When the shortcut fires while a UI is open, that press only closes the UI. With nothing
        /// open, the mouse dice preview is turned off and then the shortcut action runs.
        /// </summary>
        public void GetUIShortcutInput(bool inputCheck, Action inputAction)
        {
            if (inputCheck && !CheckOpenedUICloseIt())
            {
                onMouseRightClickPreviewDice.TryTurnOffDicePreview();
                inputAction();
            }
        }
        
        /// <summary>
        /// Returns true when a close action existed and was run. Clearing it afterwards means the
        /// next press falls through to the shortcut.
        /// </summary>
        public bool CheckOpenedUICloseIt()
        {
            if (OpenedUICloseItAction != null)
            {
                OpenedUICloseItAction();
                OpenedUICloseItAction = null;
                return true;
            }

            return false;
        }
        
        public bool GetDicePoolButtonUp() => player.GetButtonUp((int)RewiredConsts.Action.UIDicePool);
        public bool GetDrawPoolButtonUp() => player.GetButtonUp((int)RewiredConsts.Action.UIDrawPool);
        public bool GetDiscardButtonUp() => player.GetButtonUp((int)RewiredConsts.Action.UIDiscard);
        public bool GetCorruptionMeterButtonUp() => player.GetButtonUp((int)RewiredConsts.Action.UICorruptionMeter);
        public bool GetSentinelsButtonUp() => player.GetButtonUp((int)RewiredConsts.Action.UISentinels);
        public bool GetMapButtonUp() => player.GetButtonUp((int)RewiredConsts.Action.UIMap);
        public bool GetEndTurnButtonUp() => player.GetButtonUp((int)RewiredConsts.Action.UIEndTurn);
        public bool GetSettingsBackButtonUp() => player.GetButtonUp((int)RewiredConsts.Action.UISettings);

        /// <summary>
        /// Null until InitializeDiceAndVirtuesButtons caches it, and Start calls that only in
        /// battle scenes.
        /// </summary>
        public RunesPanelInitializer RunesPanelInitializer => runesPanelInitializer;

        #endregion

        /// <summary>
        /// Start, in battle scenes, is the only caller, so the lists are filled once. The rune
        /// panel component is read from the referenced object here and cached for the
        /// RunesPanelInitializer property.
        /// </summary>
        private void InitializeDiceAndVirtuesButtons()
        {
            GetDiceButtonUpInputs.Add(() => player.GetButtonUp((int)RewiredConsts.Action.UIDice1));
            GetDiceButtonUpInputs.Add(() => player.GetButtonUp((int)RewiredConsts.Action.UIDice2));
            GetDiceButtonUpInputs.Add(() => player.GetButtonUp((int)RewiredConsts.Action.UIDice3));
            GetDiceButtonUpInputs.Add(() => player.GetButtonUp((int)RewiredConsts.Action.UIDice4));
            GetDiceButtonUpInputs.Add(() => player.GetButtonUp((int)RewiredConsts.Action.UIDice5));
            GetDiceButtonUpInputs.Add(() => player.GetButtonUp((int)RewiredConsts.Action.UIDice6));
            GetDiceButtonUpInputs.Add(() => player.GetButtonUp((int)RewiredConsts.Action.UIDice7));
            GetDiceButtonUpInputs.Add(() => player.GetButtonUp((int)RewiredConsts.Action.UIDice8));
            
            GetVirtuesButtonUpInputs.Add(() => player.GetButtonUp((int)RewiredConsts.Action.UIVirtues1));
            GetVirtuesButtonUpInputs.Add(() => player.GetButtonUp((int)RewiredConsts.Action.UIVirtues2));
            GetVirtuesButtonUpInputs.Add(() => player.GetButtonUp((int)RewiredConsts.Action.UIVirtues3));
            GetVirtuesButtonUpInputs.Add(() => player.GetButtonUp((int)RewiredConsts.Action.UIVirtues4));
            GetVirtuesButtonUpInputs.Add(() => player.GetButtonUp((int)RewiredConsts.Action.UIVirtues5));
            GetVirtuesButtonUpInputs.Add(() => player.GetButtonUp((int)RewiredConsts.Action.UIVirtues6));
            GetVirtuesButtonUpInputs.Add(() => player.GetButtonUp((int)RewiredConsts.Action.UIVirtues7));

            runesPanelInitializer = runesPanelReference.value.GetComponent<RunesPanelInitializer>();
        }

        [SerializeField] private GameObjectReference runesPanelReference; 
        private RunesPanelInitializer runesPanelInitializer;
        
        #region Joystick Move Instances
        
        /// <summary>
        /// Moves the highlight one step in the grid. On the last row, outside the tutorials, the
        /// upper HUD rules get the first chance. Otherwise the move stops at the row or grid edge,
        /// and vertical moves may skip one empty row. The old item loses its highlight, the indexes
        /// change, and the new item is highlighted.
        /// </summary>
        private void ZoomableInstanceMovement(bool horizontal, int axisValue, bool hasUpperHUD = false)
        {
            int listCount = horizontal ? horizontalZoomableInstanceList.Count : verticalZoomableInstanceList.Count;
            // Moving +1 stops at the last index and moving -1 stops at 0. In a row of 5, moving
            // right from index 4 does nothing.
            int lastOrFirstListIndex = axisValue == 1 ? listCount - 1 : 0;
            int currentListIndex = horizontal ? horizontalIndex : verticalIndex;

            if (!isOnBattleTutorialOne && !isOnBattleTutorialTwo)
            {
                if (hasUpperHUD && verticalIndex == verticalZoomableInstanceList.Count - 1)
                {
                    // Highlight is removed and restored around the HUD calculation, because it may
                    // change horizontalIndex or verticalIndex. A false result falls through to the
                    // generic movement below.
                    CurrentZoomableInstance.OnMouseExit();
                    bool hasNextZoomable = CalculateNextZoomableOnUpperHUD(horizontal, axisValue);
                    CurrentZoomableInstance.OnMouseOver();

                    if (hasNextZoomable) return;
                }
            }

            if (currentListIndex == lastOrFirstListIndex) return;

            int axisValueMultiplierIfNextListIsEmpty = 1;
            if (!horizontal)
            {
                // A multiplier of 0 means the move is refused. A multiplier of 2 means one empty
                // row is skipped.
                axisValueMultiplierIfNextListIsEmpty = TryJumpingEmptyHorizontalList(currentListIndex, axisValue);
                if (axisValueMultiplierIfNextListIsEmpty == 0) return;
            }

            CurrentZoomableInstance.OnMouseExit();
            
            if (!horizontal)
            {
                // Runs before verticalIndex changes, so CurrentZoomableInstance and
                // horizontalZoomableInstanceList still refer to the row being left. Their position
                // is the reference point for choosing the nearest item in the next row.
                horizontalIndex = GetHorizontalIndexToNearestZoomableInstanceOnNextHorizontalList(currentListIndex, axisValue, axisValueMultiplierIfNextListIsEmpty, 
                    verticalZoomableInstanceList, horizontalZoomableInstanceList, CurrentZoomableInstance);
            }

            if (horizontal)
            {
                horizontalIndex += axisValue;
            }
            else
            {
                // With rows of sizes [3, 0, 5], moving up from row 0 uses a multiplier of 2 and
                // lands on row 2.
                verticalIndex += axisValue * axisValueMultiplierIfNextListIsEmpty;
            }
            
            CurrentZoomableInstance.OnMouseOver();
        }

        /// <summary>
        /// Navigates the upper HUD row, which holds 0–2 level items, then omens in lines of
        /// blessingsPerLine, then the right-side buttons. It returns true when it handled the move
        /// and false to let ZoomableInstanceMovement move normally. The examples here assume both
        /// level items, 5 omens, 3 per line and 6 right-side buttons. That puts the levels at
        /// indexes 0–1, the omens at 2–6 and the buttons at 7–12.
        /// </summary>
        private bool CalculateNextZoomableOnUpperHUD(bool horizontal, int axisValue)
        {
            bool hasLeftUpperHUD = playerData.CurrentCharacterAnomalyLevelActive || playerData.CurrentCharacterAstreasHeartEnabled;
            int leftUpperHUDTotalZoomables = (playerData.CurrentCharacterAnomalyLevelActive ? 1 : 0) + (playerData.CurrentCharacterAstreasHeartEnabled ? 1 : 0);
            // Index of the last left item; it is -1 when neither level item is active.
            int lastLeftUpperHUDIndex = leftUpperHUDTotalZoomables - 1;
            int blessingsPerLine = upperHUDJoystickInput.TotalBlessingByLine;
            var totalZoomablesOnLastList = verticalZoomableInstanceList[verticalIndex].Count;
            // First index of the right-side buttons, which is 7 in the example layout.
            var totalZoomablesRightSideHUD = totalZoomablesOnLastList - rightUpperHUDTotalZoomables;
            
            if (horizontalIndex >= totalZoomablesRightSideHUD)
            {
                // On the first right button, moving left jumps to the last omen of the first line.
                // In the example that is 3 + 1 = 4. With fewer omens it falls back to the last
                // omen before the buttons, clamped at 0. Vertical moves here return false.
                if (horizontalIndex == totalZoomablesRightSideHUD)
                {
                    if (horizontal)
                    {
                        if (axisValue < 0)
                        {
                            int newIndex = blessingsPerLine + lastLeftUpperHUDIndex;

                            if (totalZoomablesRightSideHUD > newIndex)
                            {
                                horizontalIndex = newIndex;
                            }
                            else
                            {
                                horizontalIndex = totalZoomablesRightSideHUD - 1;
                                if (horizontalIndex < 0)
                                {
                                    horizontalIndex = 0;
                                }
                            }
                        }
                        else
                        {
                            horizontalIndex += axisValue;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // Further right buttons step by one, clamped to the row end; vertical moves
                    // return false.
                    if (horizontal)
                    {
                        horizontalIndex += axisValue;
                        if (horizontalIndex >= verticalZoomableInstanceList[verticalIndex].Count)
                        {
                            horizontalIndex = verticalZoomableInstanceList[verticalIndex].Count - 1;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else if (horizontalIndex > lastLeftUpperHUDIndex && horizontalIndex < totalZoomablesRightSideHUD)
            {
                // One-based position of the current omen. In the example, index 2 gives 1 and
                // index 5 gives 4.
                int newIndex = horizontalIndex - leftUpperHUDTotalZoomables + 1;
                
                if (horizontal)
                {
                    if (axisValue > 0)
                    {
                        // Moving right from the end of an omen line or from the last omen jumps to
                        // the first right button. Index 4 (position 3) and index 6 both go to 7,
                        // while index 5 steps to 6.
                        if (newIndex % blessingsPerLine == 0 || horizontalIndex == totalZoomablesRightSideHUD - 1)
                        {
                            horizontalIndex = totalZoomablesRightSideHUD;
                        }
                        else
                        {
                            horizontalIndex += axisValue;
                        }
                    }
                    else
                    {
                        // Moving left from the first omen of a line jumps to the last left item,
                        // if there is one. Index 2 (position 1) goes to 1. Index 5 (position 4)
                        // has functionalityValue 1 and lastLineIndex 4, and 4 % 4 is 0, so it also
                        // goes to 1. Index 3 steps to 2.
                        int functionalityValue = newIndex / blessingsPerLine;
                        if (functionalityValue == 0)
                        {
                            functionalityValue = 1;
                        }
                        int lastLineIndex = blessingsPerLine * functionalityValue + 1;
                        
                        if (newIndex % lastLineIndex == 0 || newIndex - 1 == 0)
                        {
                            if (hasLeftUpperHUD)
                            {
                                horizontalIndex = lastLeftUpperHUDIndex;
                            }
                        }
                        else
                        {
                            horizontalIndex += axisValue;
                        }
                    }
                }
                else
                {
                    if (axisValue > 0)
                    {
                        // Moving up climbs one omen line while that stays past the left items.
                        // Index 5 goes to 2, and index 4 stays put because 4 - 3 = 1 is not past
                        // 1.
                        if (horizontalIndex - blessingsPerLine > lastLeftUpperHUDIndex)
                        {
                            horizontalIndex -= blessingsPerLine;
                        }
                    }
                    else
                    {
                        // Moving down from the last omen line leaves the row (returns false). From
                        // a line above it, the move goes to the next line or, if that is short, to
                        // the last omen.
                        if (horizontalIndex + blessingsPerLine >= totalZoomablesRightSideHUD)
                        {
                            int lastBlessingIndex = 0;
                            
                            int sumValue = lastLeftUpperHUDIndex;
                            // Steps from the last left index by line width plus the gap, giving 1
                            // and then 5 in the example. So lastBlessingIndex is 5, index 5 or
                            // above leaves the row, and index 4 drops to 6.
                            while (sumValue < totalZoomablesRightSideHUD)
                            {
                                lastBlessingIndex = sumValue;
                                sumValue += blessingsPerLine + 1; // 1 because of empty space
                            }

                            if (horizontalIndex >= lastBlessingIndex)
                            {
                                return false;
                            }
                            else
                            {
                                horizontalIndex = totalZoomablesRightSideHUD - 1;
                            }
                        }
                        else
                        {
                            horizontalIndex += blessingsPerLine;
                        }
                    }
                }
            }
            else
            {
                // On a left item, moving right goes to the first omen, or to the first right
                // button when there are no omens. Moving left does nothing. Vertical moves step by
                // one, and stepping below 0 clamps to 0 and moves to the row beneath.
                if (horizontal)
                {
                    if (axisValue > 0)
                    {
                        horizontalIndex = leftUpperHUDTotalZoomables;
                    }
                }
                else
                {
                    horizontalIndex += axisValue;

                    if (horizontalIndex <= -1)
                    {
                        horizontalIndex = 0;
                        verticalIndex += axisValue;
                    }
                }
            }

            return true;
        }
        
        /// <summary>
        /// Returns 1 when the next row has items. It returns 2 when the next row is empty but the
        /// row after it is the final row in that direction and has items. Otherwise it returns 0.
        /// Rows [3, 0, 5] from row 0 going up give 2, and rows [3, 0, 5, 4] give 0 because row 2 is
        /// not the last. The caller's edge check keeps listIndex + axisValue inside the grid.
        /// </summary>
        private int TryJumpingEmptyHorizontalList(int listIndex, int axisValue)
        {
            var tryTargetIndex = listIndex + axisValue;
            if (verticalZoomableInstanceList[tryTargetIndex].Count == 0)
            {
                tryTargetIndex = listIndex + (axisValue * 2);
                var lastIndex = axisValue == 1 ? verticalZoomableInstanceList.Count - 1 : 0;
                if (tryTargetIndex == lastIndex)
                {
                    // Here indicates that are two final lists, the last one not being containing anything
                    if (verticalZoomableInstanceList[tryTargetIndex].Count == 0)
                    {
                        // Return zero to not accept the axis button
                        return 0;
                    }
                    else
                    {
                        // Jumps next zoomable instances
                        return 2;
                    }
                }
                else
                {
                    return 0;
                }
            }
            return 1;
        }

        /// <summary>
        /// Picks the item of the target row nearest to the current item, measured with
        /// Vector2.Distance on world x and y. Items that also belong to the current row are
        /// excluded. The returned index is taken from the full target row, not from the filtered
        /// list. For example, from (0,0) with candidates at (-2,1), (0.5,1) and (3,1), the
        /// distances are about 2.24, 1.12 and 3.16, giving index 1.
        /// </summary>
        public int GetHorizontalIndexToNearestZoomableInstanceOnNextHorizontalList(int listIndex, int axisValue, int verticalAxisValueMultiplier, List<List<ZoomableInstance>> verticalList, List<ZoomableInstance> horizontalList, ZoomableInstance currentZoomableInstance)
        {
            int nextListIndex = listIndex + axisValue * verticalAxisValueMultiplier;

            // The exclusion below works on the result of Duplicate, and the index is looked up in
            // verticalList afterwards.
            List<ZoomableInstance> duplicateNextHorizontalList = verticalList[nextListIndex].Duplicate();
            // Starting value larger than any on-screen distance, so the first candidate always
            // replaces it.
            float smallestDistance = 100000000;
            ZoomableInstance nearestZoomableInstance = null;

            duplicateNextHorizontalList.RemoveAll(z => horizontalList.Contains(z));

            for (int i = 0; i < duplicateNextHorizontalList.Count; i++)
            {
                float distance = Vector2.Distance(duplicateNextHorizontalList[i].transform.position, currentZoomableInstance.transform.position);
                if (smallestDistance > distance)
                {
                    smallestDistance = distance;
                    nearestZoomableInstance = duplicateNextHorizontalList[i];
                }
            }

            return verticalList[nextListIndex].IndexOf(nearestZoomableInstance);
        }

        /// <summary>
        /// Highlights the current cell without moving, for example after the grid has been rebuilt.
        /// </summary>
        public void GoToFirstZoomableInstance()
        {
            CurrentZoomableInstance.OnMouseOver();
        }

        /// <summary>
        /// Stops at the list ends. Each step moves the highlight and then tweens the current action
        /// instance onto the new target's dice placement.
        /// </summary>
        private void TargetInstanceMovement(int axisValue)
        {
            int lastIndex = axisValue == 1 ? horizontalTargetInstanceList.Count - 1 : 0;
            if (horizontalIndex == lastIndex) return;

            CurrentTargetInstance.OnMouseExit();
            horizontalIndex += axisValue;
            CurrentTargetInstance.OnMouseOver();

            MoveActionInstanceToCurrentTargetInstance();
        }

        public void GoToFirstTargetInstance()
        {
            CurrentTargetInstance.OnMouseOver();
            MoveActionInstanceToCurrentTargetInstance();
        }
        //Dice manipulation
        public void MoveActionInstance(Vector3 position, TweenCallback afterActionInstanceMovementAction = null)
        {
            // A current action instance must exist. The previous tween is killed first, and
            // onComplete is replaced by the given callback, which may be null.
            var actionInstanceTransform = ReferenceSingleton<BattleHandler>.instance.CurrentActionInstance.transform;

            KillActionInstanceMovementTween();
            diceMovementTween = actionInstanceTransform.DOMove(position, actionInstanceMovementDuration);
            diceMovementTween.onComplete = afterActionInstanceMovementAction;
        }

        public void KillActionInstanceMovementTween()
        {
            if (diceMovementTween != null)
            {
                diceMovementTween.Kill();
            }
        }

        /// <summary>
        /// The destination comes from the cast placement transform, and the dice adjustment is
        /// applied only when the current action instance is a DiceInstance.
        /// </summary>
        public void MoveActionInstanceToDicePlacementCastAction(TweenCallback afterActionInstanceMovementAction = null)
        {
            var movePosition = GetDiceOnTargetCastSpacePositionAdjustment(battleActionCastDicePlacementTransformReference.value.position, ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance is DiceInstance);
            MoveActionInstance(movePosition, afterActionInstanceMovementAction);
        }
        
        /// <summary>
        /// For dice, the parallax x offset is added before dividing and the y offset after. For
        /// example, x 2.104 with zero parallax becomes 2.104 / 1.052 = 2, and y 0 becomes 0.08.
        /// Other instances get only ZeroZ.
        /// </summary>
        public Vector3 GetDiceOnTargetCastSpacePositionAdjustment(Vector3 noTargetCastSpaceInstancePosition, bool diceInstance)
        {
            if (diceInstance)
            {
                var parallaxCorrection = Vector3.right * (parallaxMovementAmount + diceParallaxMovementAdjustmentMouse);
                var yCorrection = Vector3.up * diceYAdjustmentTargetCastSpaceInstanceMouse;

                return (noTargetCastSpaceInstancePosition.ZeroZ() + parallaxCorrection) / dicePositioningTargetCastSpaceInstanceFactorMouse + yCorrection;

            }
            else
            {
                return noTargetCastSpaceInstancePosition.ZeroZ();
            }
        }

        private void MoveActionInstanceToCurrentTargetInstance()
        {
            // The DicePlacement is looked up under the target's parent, so each target's parent
            // must contain one.
            var targetInstancePlayerTransform = CurrentTargetInstance.transform.parent;
            var dicePlacement = targetInstancePlayerTransform.GetComponentInChildren<DicePlacement>();
            var dicePlacementPosition = dicePlacement.transform.position.ZeroZ();
            
            MoveActionInstance(GetActionInstanceConvertedPositionJoystick(dicePlacementPosition), null);
        }

        /// <summary>
        /// For dice the position is divided by the joystick factor, and then the y and parallax
        /// offsets are added. For example, (4,2,0) with factor 2, y offset 0.1 and parallax 0.5
        /// gives (2.5,1.1,0). Other instances only get the parallax offset, giving (4.5,2,0).
        /// </summary>
        private Vector3 GetActionInstanceConvertedPositionJoystick(Vector3 position)
        {
            var parallaxCorrection = Vector3.right * (parallaxMovementAmount);
            
            if (ReferenceSingleton<BattleHandler>.instance.CurrentActionInstance is DiceInstance)
            {
                var yCorrection = Vector3.up * diceYAdjustmentJoystick;
                
                return position / dicePositioningFactorJoystick + yCorrection + parallaxCorrection;
            }
            else
            {
                return (position + parallaxCorrection);
            }
        }

        public Vector3 GetActionInstanceConvertedMousePosition()
        {
            // Converts the mouse's screen position through the main camera, applies ZeroZ, and
            // then uses the mouse conversion below.
            var position = mainCameraReference.value.ScreenToWorldPoint(UnityEngine.Input.mousePosition).ZeroZ();

            return GetActionInstanceConvertedPositionMouse(position);
        }
        
        /// <summary>
        /// Divides by the mouse factor, then adds the y, depth and parallax offsets. For example,
        /// (2.2,1.1,0) with the default factor 1.1, zero y and parallax offsets and the default
        /// depth -1.25 gives (2,1,-1.25).
        /// </summary>
        private Vector3 GetActionInstanceConvertedPositionMouse(Vector3 position)
        {
            var parallaxCorrection = Vector3.right * (parallaxMovementAmount + diceParallaxMovementAdjustmentMouse);
            var depthCorrection = Vector3.forward * diceDepthWhenDraggingMouse;
            var yCorrection = Vector3.up * diceYAdjustmentMouse;
            
            return position / dicePositioningFactorMouse + yCorrection + depthCorrection + parallaxCorrection;
        }

        /// <summary>
        /// Only a DiceInstance is sent back to its original position, but the cursor is shown again
        /// whenever any action instance is current. The hand positions are refreshed in every case.
        /// </summary>
        public void CheckIfAnyDiceIsBeingDraggedAndCancelDrag()
        {
            if (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance != null)
            {
                DiceInstance diceInstance = ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance as DiceInstance;
                
                diceInstance?.SetDragging(false);
                diceInstance?.GoBackToOriginalPositionAnimation(true);
                CursorHandler.Instance.ToggleCursor(true);
            }
            
            PlayerDiceManager.Instance.UpdateDiceInHandPosition();
        }
        #endregion
        
        #region Add To Zoomable Vertical Lists
        public void ClearZoomableInstanceVerticalList()
        {
            // Starting at 1 skips index 0, where the dice bag button sits in a normal dice row, so
            // the cursor lands on the first die.
            horizontalIndex = 1;
            verticalIndex = 0;
            verticalZoomableInstanceList.Clear();
        }
        public void AddToVerticalList(List<ZoomableInstance> zoomableInstances) => verticalZoomableInstanceList.Add(zoomableInstances);
        
        /// <summary>
        /// In choose-dice mode, only dice that pass the action's condition and are not on a cast
        /// space join the row. The bag, end turn and discard buttons are added only in normal mode
        /// outside the preview tutorial. With three dice in hand, the row is [bag, d1, d2, d3,
        /// endTurn, discard], and ignoreEndTurn drops endTurn.
        /// </summary>
        public void AddPlayerDiceInstanceToVerticalList(bool chooseDiceActionRemoveNonValidDice = false, bool dicePreviewTutorial = false, bool ignoreEndTurn = false)
        {
            List<ZoomableInstance> zoomableInstances = new List<ZoomableInstance>();
            List<DiceInstance> diceInstances = PlayerDiceManager.instance.GetAllDicesFromHand();
            
            for (int i = 0; i < diceInstances.Count; i++)
            {
                if (!chooseDiceActionRemoveNonValidDice || 
                    ((chooseDiceActionInstanceReference.Value.ActionFace.BattleAction as ChooseDiceAction).CheckCondition(diceInstances[i]) &&
                     diceInstances[i].DiceState != DiceState.OnBattleActionCastSpace))
                {
                    zoomableInstances.Add(diceInstances[i]);
                }
            }
            
            // With an empty hand the row is not added at all, outside the first tutorial, so later
            // rows shift down by one index. In choose-dice mode a non-empty hand can still add an
            // empty row, which TryJumpingEmptyHorizontalList may skip.
            if (diceInstances.Count > 0 || isOnBattleTutorialOne)
            {
                if (!chooseDiceActionRemoveNonValidDice && !dicePreviewTutorial)
                {
                    if (ignoreEndTurn)
                    {
                        AddDiceBagDiscardButtons(zoomableInstances);
                    }
                    else
                    {
                        AddDiceBagDiscardAndEndTurnButtons(zoomableInstances);
                    }
                }

                verticalZoomableInstanceList.Add(zoomableInstances);
            }

            // In the first tutorial with no dice, the row holds only the buttons, so index 0
            // selects the dice bag.
            if (isOnBattleTutorialOne && diceInstances.Count == 0)
            {
                horizontalIndex = 0;
            }
        }

        public void AddDiceBagDiscardAndEndTurnButtons(List<ZoomableInstance> horizontalList)
        {
            // The bag always goes first and discard last. During the rune tutorial, end turn is
            // omitted until SetIsOnBattleTutorialTwoRuneTutorial(false) inserts it.
            horizontalList.Insert(0, diceBagButtonZoomableInstanceReference.Value);
            
            if (!isOnBattleTutorialTwoRuneTutorial)
            {
                horizontalList.Add(endTurnButtonZoomableInstanceReference.Value);
            }
            
            horizontalList.Add(discardPoolButtonZoomableInstanceReference.Value);
        }
        public void AddDiceBagDiscardButtons(List<ZoomableInstance> horizontalList)
        {
            horizontalList.Insert(0, diceBagButtonZoomableInstanceReference.Value);
            horizontalList.Add(discardPoolButtonZoomableInstanceReference.Value);
        }

        /// <summary>
        /// Companions come before enemies unless addOnlyEnemies is set. In choose-dice mode, dice
        /// that fail the condition or sit on a cast space are removed. The row is added even when
        /// it ends up empty.
        /// </summary>
        public void AddCompanionAndEnemyDiceToVerticalList(bool chooseDiceActionRemoveNonValidDice = false, bool addOnlyEnemies = false)
        {
            var zoomableInstances = new List<ZoomableInstance>();
            List<GameObject> companionAndEnemies = new List<GameObject>();
            
            if (!addOnlyEnemies)
            {
                companionAndEnemies.AddRange(currentCompanions.ActiveCompanions);
            }
            
            companionAndEnemies.AddRange(currentCorruptedAnimals.activeCorruptedAnimals);

            for (int i = 0; i < companionAndEnemies.Count; i++)
            {
                var unitsDiceInstances = companionAndEnemies[i].GetComponent<UnitsDiceActivation>().GetDiceInstancesToRoll(chooseDiceActionRemoveNonValidDice);
                if (chooseDiceActionRemoveNonValidDice)
                {
                    ChooseDiceAction currentChooseDiceAction = chooseDiceActionInstanceReference.Value.ActionFace.BattleAction as ChooseDiceAction;
                    unitsDiceInstances.RemoveAll(diceInstance => !currentChooseDiceAction.CheckCondition(diceInstance) || diceInstance.DiceState == DiceState.OnBattleActionCastSpace);
                }

                if (unitsDiceInstances.Count > 0)
                {
                    zoomableInstances.AddRange(unitsDiceInstances);
                }

            }

            verticalZoomableInstanceList.Add(zoomableInstances);
        }
        
        /// <summary>
        /// Left items come first, then the right-side buttons. The right-side count is stored so
        /// CalculateNextZoomableOnUpperHUD can split the row later.
        /// </summary>
        public void AddUpperHUDToVerticalList()
        {
            List<ZoomableInstance> horizontalList = new List<ZoomableInstance>();

            horizontalList.AddRange(GetLeftUpperHUDHorizontalList());
            
            var rightUpperHUDHorizontalList = GetRightUpperHUDHorizontalList();
            rightUpperHUDTotalZoomables = rightUpperHUDHorizontalList.Count;
            horizontalList.AddRange(rightUpperHUDHorizontalList);
            
            verticalZoomableInstanceList.Add(horizontalList);
        }
        
        public List<ZoomableInstance> GetLeftUpperHUDHorizontalList()
        {
            List<ZoomableInstance> horizontalList = new List<ZoomableInstance>();
            
            bool anomalyLevelActive = playerData.CurrentCharacterAnomalyLevelActive;
            bool astreaHeartActive = playerData.CurrentCharacterAstreasHeartEnabled;
            
            // When both are active, the astrea level comes before the anomaly level, and the omens
            // follow either way.
            if (anomalyLevelActive && astreaHeartActive)
            {
                horizontalList.Add(astreaLevelZoomableInstanceReference.Value);
                horizontalList.Add(anomalyLevelZoomableInstanceReference.Value);
            }
            else if (anomalyLevelActive)
            {
                horizontalList.Add(anomalyLevelZoomableInstanceReference.Value);
            }
            else if (astreaHeartActive)
            {
                horizontalList.Add(astreaLevelZoomableInstanceReference.Value);
            }
            
            horizontalList.AddRange(playerCurrentOmens.ActiveOmens);
            
            return horizontalList;
        }
        
        /// <summary>
        /// Gives 5 or 6 buttons, depending on whether the heart preview button is interactable.
        /// </summary>
        public List<ZoomableInstance> GetRightUpperHUDHorizontalList()
        {
            List<ZoomableInstance> horizontalList = new List<ZoomableInstance>();

            if (heartPreviewButtonZoomableInstanceReference.Value.GetComponent<Button>().interactable)
            {
                horizontalList.Add(heartPreviewButtonZoomableInstanceReference.Value);
            }
            
            horizontalList.Add(dicePoolButtonZoomableInstanceReference.Value);
            horizontalList.Add(companionPreviewButtonZoomableInstanceReference.Value);
            horizontalList.Add(mapButtonZoomableInstanceReference.Value);
            horizontalList.Add(starShardsZoomableInstanceReference.Value);
            horizontalList.Add(settingsButtonZoomableInstanceReference.Value);

            return horizontalList;
        }
        #endregion
        
        #region Add To Target Vertical Lists
        public void ClearTargetInstanceVerticalList()
        {
            horizontalIndex = 0;
            horizontalTargetInstanceList.Clear();
        }
        
        public void AddCompanionToTargetInstanceList()
        {
            List<GameObject> currentCompanionsTemp = currentCompanions.ActiveCompanions;
            for (int i = 0; i < currentCompanionsTemp.Count; i++)
            {
                horizontalTargetInstanceList.Add(currentCompanionsTemp[i].GetComponentInChildren<TargetInstance>());
            }
        }

        /// <summary>
        /// With two companions A and B already listed, the player goes between them, giving [A,
        /// player, B]. With one companion, the player goes after it when that companion's
        /// PositioningIndex is 0, and before it otherwise. An empty list just receives the player.
        /// </summary>
        public void AddPlayerToTargetList()
        {
            TargetInstance playerTargetInstance = BattleHandler.Instance.PlayerGameObject.GetComponentInChildren<TargetInstance>();

            if (horizontalTargetInstanceList.Count > 0)
            {
                List<GameObject> activeCompanions = currentCompanions.ActiveCompanions;
                if (currentCompanions.ActiveCompanions.Count == 2)
                {
                    horizontalTargetInstanceList.Insert(1, playerTargetInstance);
                }
                else if(activeCompanions.First().GetComponent<CompanionInitializer>().PositioningIndex == 0)
                {
                    horizontalTargetInstanceList.Add(playerTargetInstance);
                }
                else
                {
                    horizontalTargetInstanceList.Insert(0, playerTargetInstance);
                }
            }
            else
            {
                horizontalTargetInstanceList.Add(playerTargetInstance);
            }
        }

        /// <summary>
        /// Enemies are appended after whatever is already in the list, in their active order.
        /// </summary>
        public void AddEnemiesToTargetInstanceList()
        {
            List<GameObject> activeCorruptedAnimals = currentCorruptedAnimals.activeCorruptedAnimals;
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                horizontalTargetInstanceList.Add(activeCorruptedAnimals[i].GetComponentInChildren<TargetInstance>());
            }
        }
        #endregion
        
        #region Joystick
        /// <summary>
        /// With check set to false the action runs in either mode, which lets the disable wrappers
        /// shut panels down after a switch to mouse. With check set to true it runs only in
        /// joystick mode.
        /// </summary>
        private void CheckIsJoystickBeingUsedDynamicInputWithAction(Action isJoystickBeingUsedDynamicInputWithAction, bool check = true)
        {
            if (!check || IsJoystickBeingUsedDynamicInput())
            {
                isJoystickBeingUsedDynamicInputWithAction();
            }
        }

        #region Dice Preview Joystick Input
        /// <summary>
        /// The caller chooses whether the joystick-mode gate applies.
        /// </summary>
        public void InitializeDicePreviewJoystickInput(bool check, DicePreview dicePreview, bool diceReward = false, 
            Func<DiceFaceInstance2D, bool> confirmButtonUpAction = null, bool hasDoubleConfirm = false, UnitEffectsJoystickInput unitEffectsJoystickInput = null,
            Button hideButton = null, Button unhideButton = null)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                dicePreviewJoystickInput.Initialize(dicePreview, diceReward, confirmButtonUpAction, hasDoubleConfirm, unitEffectsJoystickInput, hideButton, unhideButton);

            }, check);
        }
        
        /// <summary>
        /// Disable without checking because can be leave without this script.
        /// </summary>
        public void DisableDicePreviewJoystickInput(bool check = false)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                dicePreviewJoystickInput.DisableDicePreviewJoystickInput();

            }, check);
        }
        
        public void ToggleUpdateDicePreviewJoystickInput(bool value, bool check = false)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                dicePreviewJoystickInput.ToggleUpdateDicePreviewJoystickInput(value);

            }, check);
        }

        public DicePreviewJoystickInput GetDicePreviewJoystickInput() => dicePreviewJoystickInput;
        #endregion

        #region All Dice Panel Joystick Input

        /// <summary>
        /// Always gated on joystick mode, whatever the caller.
        /// </summary>
        public void InitializeAllDicePanelJoystickInput(DicePoolPanel dicePoolPanel, bool isPreviewCompanion, Action<DicePreview> confirmButtonUpAction, bool dontDisableAllDicePanelJoystickInputAfterConfirmButton, Func<DiceFaceInstance2D, bool> confirmButtonUpActionDicePreview)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                allDicePanelJoystickInput.Initialize(dicePoolPanel, isPreviewCompanion, confirmButtonUpAction, dontDisableAllDicePanelJoystickInputAfterConfirmButton, confirmButtonUpActionDicePreview);
                
            }, true);
        }

        public void DisableAllDicePanelJoystickInput(bool check)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                allDicePanelJoystickInput.DisableAllDicePanelJoystickInput();
                
            }, check);
        }

        /// <summary>
        /// Runs in either mode, so the panel's update can be stopped after a switch to mouse.
        /// </summary>
        public void DisableAllDicePanelJoystickInputUpdate()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                allDicePanelJoystickInput.DisableUpdate();
                
            }, false);
        }

        /// <summary>
        /// Uses the default gate, so the update is re-enabled only in joystick mode.
        /// </summary>
        public void EnableAllDicePanelJoystickInputUpdate()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                allDicePanelJoystickInput.EnableUpdate();
                
            });
        }
        
        public void InitializeConfirmDestroyDuplicateForgeRewardJoystickInput(ConfirmDestroyDuplicateForgeCanvas confirmDestroyDuplicateForgeCanvas)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                confirmDestroyDuplicateForgeRewardJoystickInput.Initialize(confirmDestroyDuplicateForgeCanvas);
                
            });
        }

        public void SetDicePreviewOnTrueAllDicePanelJoystickInput()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                allDicePanelJoystickInput.SetDicePreviewOnTrue();
                
            }, false);
        }
        #endregion

        #region Companion Preview Panel Joystick Input
        /// <summary>
        /// This overload forwards to the companion preview component, gated on joystick mode.
        /// </summary>
        public void InitializeAllDicePanelJoystickInput(CompanionPreviewPanel companionPreviewPanel, bool isPreviewCompanion, bool disableBackButton = false)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                companionPreviewPanelJoystickInput.Initialize(companionPreviewPanel, isPreviewCompanion, disableBackButton);
                
            });
        }
        #endregion
        
        #region Map Joystick Input
        public void InitializeMapJoystickInput(MapManager mapManager)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                mapJoystickInput.Initialize(mapManager);
            });
        }
        
        public void DisableMapJoystickInput()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                mapJoystickInput.DisableMapJoystickInput();
            });
        }
        #endregion
        
        #region Blessing Reward Joystick Input
        public void InitializeBlessingRewardJoystickInput(OmenRewardPanel omenRewardPanel)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                blessingRewardJoystickInput.Initialize(omenRewardPanel);
            });
        }
        #endregion

        #region Dice Reward Joystick Input
        public void InitializeDiceRewardJoystickInput(DiceRewardPanel diceRewardPanel)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                diceRewardJoystickInput.Initialize(diceRewardPanel);
            });
        }
        #endregion

        #region Companion Reward Joystick Input
        public void InitializeCompanionRewardJoystickInput(CompanionRewardPanel companionRewardPanel)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                companionRewardJoystickInput.Initialize(companionRewardPanel);
            });
        }
        #endregion
        
        #region Forge Shop Joystick Input
        public void InitializeForgeShopJoystickInput(ForgeShopPanel forgeShopPanel)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                forgeShopJoystickInput.Initialize(forgeShopPanel);
            });
        }
        
        /// <summary>
        /// Runs in either mode, unlike the sentinel shop's enable wrapper below, which is gated.
        /// </summary>
        public void EnableForgeShopJoystickInput()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                forgeShopJoystickInput.EnableShopJoystickInput();
            }, false);
        }
        #endregion
        
        #region Epic Shop Joystick Input
        public void InitializeEpicShopJoystickInput(EpicShopPanel epicShopPanel)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                epicShopJoystickInput.Initialize(epicShopPanel);
            });
        }
        #endregion
        
        #region Sentinel Shop Joystick Input
        public void InitializeSentinelShopJoystickInput(SentinelShopPanel sentinelShopPanel)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                sentinelShopJoystickInput.Initialize(sentinelShopPanel);
            });
        }
        
        public void EnableSentinelShopJoystickInput()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                sentinelShopJoystickInput.EnableShopJoystickInput();
            });
        }
        #endregion

        #region Shrine Joystick Input
        public void InitializeShrineJoystickInput(ShrineProp shrineProp)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                shrineJoystickInput.Initialize(shrineProp);
            });
        }
        #endregion

        #region Meissa Battle Handler Joystick Input
        public void InitializeMeissaBattleHandlerJoystickInput(MeissaBattleHandler meissaBattleHandler)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                meissaBattleHandlerJoystickInput.Initialize(meissaBattleHandler);
            });
        }
        #endregion

        #region Corrupted Chest Battle Handler Joystick Input
        public void InitializeCorruptedChestBattleHandlerJoystickInput(CorruptedChestBattleHandler corruptedChestBattleHandler)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                corruptedChestBattleHandlerJoystickInput.Initialize(corruptedChestBattleHandler);
            });
        }
        #endregion

        #region Battle Victory Joystick Input
        public void InitializeBattleVictory(BattleVictoryPanel battleVictoryPanel, bool hasReward = false)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                battleVictoryJoystickInput.Initialize(battleVictoryPanel, hasReward);
            });
        }
        #endregion

        #region Astreas Gate Joystick Input
        public void InitializeAstreasGate(AstreasGate astreasGate)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                astreasGateJoystickInput.Initialize(astreasGate);
            });
        }
        #endregion

        #region Lose/Final Victory Canvas Joystick Input
        public void InitializeLoseFinalVictoryCanvas(PlayerLoseVictoryPanel playerLoseVictoryPanel, bool isVictory, bool isDemo = false, bool isCellariusUnlockedDemo = false)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                loseFinalVictoryCanvasJoystickInput.Initialize(playerLoseVictoryPanel, isVictory, isDemo, isCellariusUnlockedDemo);
            });
        }
        #endregion
        
        #region Demo Victory Panel Joystick Input 
        public void InitializeFinalVictoryDemoPanel(FinalVictoryDemoPanel finalVictoryDemoPanel, bool isCellariusUnlocked)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                finalVictoryDemoCanvasJoystickInput.Initialize(finalVictoryDemoPanel, isCellariusUnlocked);
            });
        }
        #endregion

        #region Unlockables Panel Joystick Input
        public void InitializeUnlockablesPanel(UnlockablesPanel unlockablesPanel)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                unlockablesPanelJoystickInput.Initialize(unlockablesPanel);
            });
        }
        #endregion

        #region Try Again/Main Menu Buttons Holder Joystick Input
        public void InitializeTryAgainMainMenuButtonsHolderJoystickInput(TryAgainMainMenuButtonsHolder tryAgainMainMenuButtonsHolder)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                tryAgainMainMenuButtonsHolderJoystickInput.Initialize(tryAgainMainMenuButtonsHolder);
            });
        }
        #endregion

        #region Victory Defeat Score Panel Joystick Input
        public void InitializeVictoryDefeatScorePanelJoystickInput(VictoryDefeatScorePanel victoryDefeatScorePanel)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                victoryDefeatScorePanelJoystickInput.Initialize(victoryDefeatScorePanel);
            });
        }
        #endregion

        #region Hearth Preview Panel Joystick Input
        public void InitializeHeartPreviewJoystickInput(List<RuneInstance> runeInstances)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                heartPreviewPanelJoystickInput.Initialize(runeInstances);
            });
        }
        #endregion

        #region Event Joystick Input
        public void InitializeEventJoystickInput(EventsPanel eventsPanel)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                eventJoystickInput.Initialize(eventsPanel);
            });
        }
        #endregion

        #region Bottled Aurora Joystick Input
        public void InitializeBottleAuroraJoystickInput(BottledAuroraOmenCanvas bottledAuroraOmenCanvas)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                bottledAuroraOmenJoystickInput.Initialize(bottledAuroraOmenCanvas);
            });
        }
        #endregion

        /// <summary>
        /// The run stats handlers here are initialized and disabled without the joystick-mode gate,
        /// except where a check argument is passed through.
        /// </summary>
        public void InitializeRunstatsJoystickInput(CanvasRunStats canvasRunStats, System.Action onFinished)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
               runstatsJoystickInput.Initialize(canvasRunStats, onFinished);
            }, false);
        }
        
        public void DisableRunstatsJoystickInput()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                runstatsJoystickInput.Disable();
            }, false);
        }
        
        public void InitializeRunstatsCompanionPreviewJoystickInput(RunStatsCompanionPreviewCanvas runStatsCompanionPreviewCanvas, bool check = false)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                runstatsCompanionPreviewJoystickInput.Initialize(runStatsCompanionPreviewCanvas);
            }, check);
        }
        
        public void DisableRunstatsCompanionPreviewJoystickInput()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                runstatsCompanionPreviewJoystickInput.Disable();
            }, false);
        }

        /// <summary>
        /// Reports the component's enabled state directly, with no mode check.
        /// </summary>
        public bool IsEnabledRunstatsCompanionPreviewJoystickInput() => runstatsCompanionPreviewJoystickInput.enabled;
        
        public void InitializeRunstatsDicePreviewJoystickInput(RunStatsDicePreviewCanvas runStatsDicePreviewCanvas, bool check = false)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                runstatsDicePreviewJoystickInput.Initialize(runStatsDicePreviewCanvas);
            }, check);
        }
        
        public void DisableRunstatsDicePreviewJoystickInput()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                runstatsDicePreviewJoystickInput.Disable();
            }, false);
        }
        
        public bool IsEnabledRunstatsDicePreviewJoystickInput() => runstatsDicePreviewJoystickInput.enabled;
        public void SetSelectedElementIndex(int lineIndex, int elementIndex)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                runstatsJoystickInput.SetSelectedElementIndex(lineIndex, elementIndex);
            }, false);
        }
        
        public void InitializeDropdownJoystickInput(TMP_Dropdown tmpDropdown)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                dropdownJoystickInput.Initialize(tmpDropdown);
            }, false);
        }

        public void InitializeControlMapperManagerJoystickInput(ControlMapperManager controlMapperManager, 
            SettingsMenuPlatformSpecific settingsMenuPlatformSpecific, Action OnLeaveUpAction, Action OnLeaveDownAction)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                controlMapperManagerJoystickInput.Initialize(controlMapperManager, settingsMenuPlatformSpecific, OnLeaveUpAction, OnLeaveDownAction);
            }, false);
        }

        public void DisableControlMapperManagerJoystickInput()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(() =>
            {
                controlMapperManagerJoystickInput.Disable();
            }, false);
        }

        public bool IsEnabledControlMapperManagerJoystickInput() => controlMapperManagerJoystickInput.enabled;
        #endregion

        #region Dice Preview
        /// <summary>
        /// The current cell must be a DiceInstance, because its ActionOwner and Dice are read right
        /// after the cast. The highlight is removed, the owner is published, the preview event is
        /// raised, and the flag is set.
        /// </summary>
        public void TurnOnDicePreview()
        {
            var zoomableInstance = CurrentZoomableInstance;
            zoomableInstance.OnMouseExit();
            DiceInstance currentDiceInstance = zoomableInstance as DiceInstance;

            actionDescriptionActionOwnerReference.Set(currentDiceInstance.ActionOwner);
            OnShowDicePreview.Raise(currentDiceInstance.Dice);
            dicePreviewOn = true;
        }
        
        /// <summary>
        /// Clears the owner and flag and hides the preview. Outside the tutorial preview, the
        /// highlight returns to the current cell.
        /// </summary>
        public void TurnOffDicePreview(bool tutorialDicePreview)
        {
            actionDescriptionActionOwnerReference.Set(null);
            dicePreviewOn = false;
            OnHideDicePreview.Raise();

            if (!tutorialDicePreview)
            {
                CurrentZoomableInstance.OnMouseOver();
            }
        }
        #endregion

        #region Glyph Icon UI
        /// <summary>
        /// Does nothing in mouse mode or when the instance is null or destroyed, which Unity's bool
        /// conversion treats alike.
        /// </summary>
        public void MoveToNextZoomableInstance(ZoomableInstance zoomableInstance)
        {
            if (!IsJoystickBeingUsed || !zoomableInstance) return;

            highlightCursorCanvas.MoveToNextZoomableInstance(zoomableInstance);
        }

        /// <summary>
        /// Forwards in both modes; a null argument is passed on as it is.
        /// </summary>
        public void FadeHighlight(ZoomableInstance zoomableInstance = null)
        {
            highlightCursorCanvas.FadeHighlight(zoomableInstance);
        }
        #endregion

        #region Buttons
        /// <summary>
        /// With subscribers present, joystick mode runs only the last added delegate, and mouse
        /// mode runs none. With no subscribers, the current cell loses its highlight if the grid
        /// has one. The pause step then runs through InvokeAfterFrame: it sets the pause flag,
        /// saves and zeroes the time scale, pauses music, blocks battle input and raises the
        /// options event.
        /// </summary>
        public void OptionsButtonPressed()
        {
            if (OnAfterOptionPressed != null && OnAfterOptionPressed.GetInvocationList().Length > 0)
            {
                if (IsJoystickBeingUsedDynamicInput())
                {
                    Delegate lastDelegateAdded = OnAfterOptionPressed.GetInvocationList().Last();
                    var method = lastDelegateAdded.Method;
                    // Invoking the MethodInfo with no arguments matches System.Action's signature.
                    // The earlier delegates in the list are not called.
                    method.Invoke(lastDelegateAdded.Target, null);
                }
            }
            else
            {
                if (HasCurrentZoomableInstance)
                {
                    CurrentZoomableInstance.OnMouseExit();
                }
            }
            
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                SetPauseGame(true);
                // Saved before zeroing so OnResumeButtonPressed can bring it back in states that
                // use neither battle speed nor choose action.
                previouslyTimeScale = Time.timeScale;
                Time.timeScale = 0;
                BackgroundMusic.instance.GamePause();
                isBattleInputEnabled = false;
                OnOptionsButtonPressedAlternative.Raise();
            });
        }

        /// <summary>
        /// Deferred through InvokeAfterFrame like the pause step. The five listed states get the
        /// battle-speed time scale, the choose-action state gets a reset, and any other state gets
        /// the saved value. Battle input is then re-enabled. Joystick mode calls the last
        /// OnAfterResumePressed delegate; with no delegates, the current cell is highlighted again.
        /// </summary>
        public void OnResumeButtonPressed()
        {
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                SetPauseGame(false);
                BackgroundMusic.instance.GameResume();
            
                GameStateManager gsManager = ReferenceSingleton<GameStateManager>.Instance;
                if (gsManager.CurrentState == gsManager.ActionsQueueState ||
                    gsManager.CurrentState == gsManager.DrawDiceState ||
                    gsManager.CurrentState == gsManager.EndPlayerTurnState ||
                    gsManager.CurrentState == gsManager.InitializeBattleState ||
                    gsManager.CurrentState == gsManager.RerollingDiceState)
                {
                    ReferenceSingleton<GameplayHandler>.Instance.SetTimeScaleSpeedBasedOnBattleSpeed();
                }
                else if(gsManager.IsOnChooseActionState)
                {
                    ReferenceSingleton<GameplayHandler>.Instance.ResetTimeScale();
                }
                else
                {
                    Time.timeScale = previouslyTimeScale;
                }
                
                isBattleInputEnabled = true;

                if (OnAfterResumePressed != null && OnAfterResumePressed.GetInvocationList().Length > 0)
                {
                    if (IsJoystickBeingUsedDynamicInput())
                    {
                        Delegate lastDelegateAdded = OnAfterResumePressed.GetInvocationList().Last();
                        var method = lastDelegateAdded.Method;
                        method.Invoke(lastDelegateAdded.Target, null);
                    }
                }
                else
                {
                    if (HasCurrentZoomableInstance)
                    {
                        GoToFirstZoomableInstance();
                    }
                }
            });
        }

        public void OnStartChooseActionState()
        {
        }

        public void OnChooseDiceState()
        {
        }

        public void OnChooseEnemyDiceState()
        {
        }

        public void OnChoosePlayerDiceState()
        {
        }
        #endregion

        /// <summary>
        /// Cancels a pending delayed clear, so closing and reopening within 1.5 seconds keeps the
        /// flag true throughout.
        /// </summary>
        public void OnOpenWindowControlMapperManager()
        {
            if (coroutineOnCloseWindow != null)
            {
                StopCoroutine(coroutineOnCloseWindow);
                coroutineOnCloseWindow = null;
            }
            
            isOnWindowControlMapperManager = true;
        }

        /// <summary>
        /// The flag clears 1.5 realtime seconds after closing. Until then, mode switching and the
        /// escape event stay blocked, so the input that closed the window does not trigger them.
        /// </summary>
        public void OnCloseWindowControlMapperManager()
        {
            coroutineOnCloseWindow = InvokeAlternatives.InvokeRealtime(CoroutineHandler.instance, 1.5f, () => isOnWindowControlMapperManager = false);
        }
    }
}
