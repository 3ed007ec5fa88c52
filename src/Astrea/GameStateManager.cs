/*
 * Acts as the central state machine for the battle and run flow. It holds one reference to each
 * game state object, keeps the active one in currentState and drives it from Update every frame
 * unless paused or input-disabled. Every transition goes through SetState, which refuses to leave
 * the death state, to re-enter the current state or to pass either queue lock, then calls
 * OnEndState on the old state and OnStartState on the new one unless told to skip them. The Try*
 * helpers add checks on turn ownership, on the current state and on the once-per-battle end flag
 * before calling SetState. Update also ticks the run data and two lists of always-running actions.
 */
using System.Collections.Generic;
using Astrea.GameStates;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    public class GameStateManager : ReferenceSingleton<GameStateManager>
    {
        [Header("State Map")]

        [SerializeField] private GameStates.ChooseActionState chooseActionState;
        [SerializeField] private GameStates.ActionsQueueState actionsQueueState;
        [SerializeField] private GameStates.DrawDicesState drawDiceState;
        [SerializeField] private InitializeBattleState initializeBattleState;
        [SerializeField] private GameStates.StartPlayerTurnState startPlayerTurnState;
        [SerializeField] private GameStates.RerollingDiceState rerollingDiceState;
        [SerializeField] private GameStates.GameState diceTargetCastState;
        [SerializeField] private GameStates.GameState chooseDiceState;
        [SerializeField] private GameStates.GameState chooseDiceOnPoolState;
        [SerializeField] private GameStates.GameState choosePlayerDiceState;
        [SerializeField] private GameStates.GameState chooseEnemyDiceState;
        [SerializeField] private GameStates.EndPlayerTurnState endPlayerTurnState;
        [SerializeField] private GameStates.GameState precisionActionState;
        [SerializeField] private EndOfAllTurnState endOfAllTurnState;
        [SerializeField] private GameStates.GameState deathState;
        [SerializeField] private GameStates.GameState noInteractionState;
        [SerializeField] private GameStates.ChooseActionStateInspectOnly chooseActionStateInspectOnly;
        /// <summary>
        /// Only handed out through NoEnterChooseActionStates; nothing in this class reads the list
        /// itself.
        /// </summary>
        [SerializeField] private List<GameStates.GameState> noEnterChooseActionStates;

        [Header("Non Battle State Map")]

        [SerializeField] private GameStates.EndOfBattleState endOfBattleState;
        [SerializeField] private GameStates.GameState playerRewardState;
        [SerializeField] private MapState mapState;
        [SerializeField] private GameStates.GameState playerUnlockablesState;

        [Header("Enemy State Map")]

        [SerializeField] private CorruptPlayerState corruptPlayerState;

        [Header("Assets")]

        [SerializeField] private PlayerRunData playerRunData;
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private GameController gameController;
        [SerializeField] private PlayerData playerData;

        [Header("Tutorial")]
        [SerializeField] private GameObject sothisTutorialHandlerPrefab;
        /// <summary>
        /// Set by CheckSothisTutorial and consumed by the next InitializeBattle call, which then
        /// plays the tutorial highlight instead of entering initializeBattleState.
        /// </summary>
        private bool sothisTutorialActive;
        private SothisTutorialHandler sothisTutorialHandler;

        [Header("Locks")]

        bool ActionQueueLock;
        /// <summary>
        /// While true, SetState refuses to enter endOfBattleState. It is public and can be written
        /// from outside; here it is cleared before both end-of-battle entry helpers and in
        /// ResetGameStateSOs.
        /// </summary>
        public bool EndOfBattleStateQueueLock;

        [Header("Always Active Actions")]

        [SerializeField] private Action[] alwaysActiveActions;
        [SerializeField] private Action[] alwaysActiveDuringBattleSceneButOnPauseMenuActions;

        [Header("Debug")]

        [SerializeField] private bool verbose;
        /// <summary>
        /// Starts true, so Update does not execute playerRunData until SetLoading(false) is called.
        /// </summary>
        [ShowNonSerializedField] private bool loading = true;
        [SerializeField] private GameState debugState;

        [Header("Runtime")]

        [SerializeField] private GameState currentState;
        /// <summary>
        /// Holds the state left by the last successful SetState, or null after the same-state
        /// branch in SetState.
        /// </summary>
        [SerializeField] private GameState previouslyGameState;
        /// <summary>
        /// When true, Update skips currentState.Execute, but the run data and the always-active
        /// actions still run.
        /// </summary>
        [ShowNonSerializedField] private bool disableCurrentStateInput;
        /// <summary>
        /// Set when TryEnterEndOfBattleStateFirstTimeOnly succeeds and cleared only by
        /// ResetGameStateSOs. While set, it blocks a second end-of-battle entry and any
        /// TryEnterEndPlayerTurnStateIfNotEndOfBattleStateAlreadyCalled call.
        /// </summary>
        [ShowNonSerializedField] private bool endOfBattleStateAlreadyCalled;

        /// <summary>
        /// Set by OnBossDefeated in the last boss area; it stops playerRunData.Execute, and nothing
        /// in this class sets it back to false.
        /// </summary>
        private bool runEnded;

        public GameStates.ChooseActionState ChooseActionState => chooseActionState;
        public GameStates.ActionsQueueState ActionsQueueState => actionsQueueState;
        public GameStates.DrawDicesState DrawDiceState => drawDiceState;
        public InitializeBattleState InitializeBattleState => initializeBattleState;
        public GameStates.StartPlayerTurnState StartPlayerTurnState => startPlayerTurnState;
        public GameStates.RerollingDiceState RerollingDiceState => rerollingDiceState;
        public GameStates.GameState DiceTargetCastState => diceTargetCastState;
        public GameStates.GameState ChooseDiceState => chooseDiceState;
        public GameStates.GameState ChooseDiceOnPoolState => chooseDiceOnPoolState;
        public GameStates.GameState ChoosePlayerDiceState => choosePlayerDiceState;
        public GameStates.GameState ChooseEnemyDiceState => chooseEnemyDiceState;
        public GameStates.EndPlayerTurnState EndPlayerTurnState => endPlayerTurnState;
        public GameStates.GameState PrecisionActionState => precisionActionState;
        public EndOfAllTurnState EndOfAllTurnState => endOfAllTurnState;
        public GameStates.GameState DeathState => deathState;
        public GameStates.GameState NoInteractionState => noInteractionState;
        public GameStates.GameState ChooseActionStateInspectOnly => chooseActionStateInspectOnly;
        public List<GameStates.GameState> NoEnterChooseActionStates => noEnterChooseActionStates;
        public GameStates.EndOfBattleState EndOfBattleState => endOfBattleState;
        public GameStates.GameState PlayerRewardState => playerRewardState;
        public GameStates.GameState MapState => mapState;
        public GameStates.GameState PlayerUnlockablesState => playerUnlockablesState;
        public CorruptPlayerState CorruptPlayerState => corruptPlayerState;

        public void SetActionQueueLock(bool value)
        {
            Debug.Log("SetActionQueueLock: " + value);
            ActionQueueLock = value;
        }

        public GameStates.GameState CurrentState => currentState;
        public GameStates.GameState PreviouslyGameState => previouslyGameState;

        public void SetDisableCurrentStateInput(bool value)
        {
            disableCurrentStateInput = value;
        }

        /// <summary>
        /// Both choose-action variants count, so the inspect-only state also reports true.
        /// </summary>
        public bool IsOnChooseActionState => currentState == chooseActionState || currentState == chooseActionStateInspectOnly;
        public bool IsOnDeathState => currentState == deathState;
        public bool IsOnDrawDicesState => currentState == drawDiceState;
        public bool IsOnRerollDiceState => currentState == rerollingDiceState;
        public bool EndOfBattleStateAlreadyCalled => endOfBattleStateAlreadyCalled;
        public bool IsOnPlayerUnlockablesState => currentState == playerUnlockablesState;

        public void SetLoading(bool value)
        {
            loading = value;
        }

        /// <summary>
        /// Builds a new list on every access; unlike nonBattleStateAndUnlockablesState it leaves
        /// out playerUnlockablesState.
        /// </summary>
        List<GameState> nonBattleState
        {
            get
            {
                List<GameState> states = new();

                states.Add(endOfBattleState);
                states.Add(playerRewardState);
                states.Add(mapState);

                return states;
            }
        }

        public bool CurrentGameStateIsNonBattleState()
        {
            return nonBattleState.Contains(currentState);
        }

        List<GameState> nonBattleStateAndUnlockablesState
        {
            get
            {
                List<GameState> states = new();

                states.Add(endOfBattleState);
                states.Add(playerRewardState);
                states.Add(mapState);
                states.Add(playerUnlockablesState);

                return states;
            }
        }

        /// <summary>
        /// True once the end of battle has been entered this battle, or while already in one of the
        /// four post-battle states, so TryEnterEndOfBattleStateFirstTimeOnly refuses a second
        /// entry.
        /// </summary>
        public bool IsCurrentGameStateNonBattleStateAndUnlockablesStateOrEndOfBattleStateHasAlreadyBeingCalled()
        {
            return endOfBattleStateAlreadyCalled || nonBattleStateAndUnlockablesState.Contains(currentState);
        }

        public bool CurrentGameStateIsNonBattleStateAndUnlockablesState()
        {
            return nonBattleStateAndUnlockablesState.Contains(currentState);
        }

        public void TryEnterEndOfBattleStateFirstTimeOnly()
        {
            // The flag is set before SetState, so a call made from the new state's OnStartState is
            // already refused. The queue lock is cleared because SetState would otherwise reject
            // endOfBattleState.
            if (!IsCurrentGameStateNonBattleStateAndUnlockablesStateOrEndOfBattleStateHasAlreadyBeingCalled())
            {
                endOfBattleStateAlreadyCalled = true;
                EndOfBattleStateQueueLock = false;
                SetState(EndOfBattleState);
            }
            else
            {
                Debug.Log("--GameStateManager: Trying to enter EndOfBattleState with endOfBattleStateAlreadyCalled!!!--");
            }
        }

        /// <summary>
        /// Only logs once the end of battle has been entered, so a queue that finishes after the
        /// battle has ended cannot start an end-of-turn. Otherwise the queue-ended event is raised
        /// before the switch to endPlayerTurnState.
        /// </summary>
        public void TryEnterEndPlayerTurnStateIfNotEndOfBattleStateAlreadyCalled(bool onActionsOnQueueEndedRefEvent = false)
        {
            if (!endOfBattleStateAlreadyCalled)
            {
                actionsQueueState.OnActionsOnQueueEndedRef.Raise();
                SetState(endPlayerTurnState);
            }
            else
            {
                Debug.Log("--GameStateManager: Trying to enter EndPlayerTurnState with endOfBattleStateAlreadyCalled!!!--");
            }
        }

        /// <summary>
        /// Clears both end-of-battle guards and calls OnReset on eight of the state objects; the
        /// dice-choice, death, reward, map and unlockables states are not reset here.
        /// </summary>
        public void ResetGameStateSOs()
        {
            EndOfBattleStateQueueLock = false;
            endOfBattleStateAlreadyCalled = false;

            corruptPlayerState.OnReset();
            startPlayerTurnState.OnReset();
            endPlayerTurnState.OnReset();
            actionsQueueState.OnReset();
            chooseActionState.OnReset();
            endOfBattleState.OnReset();
            drawDiceState.OnReset();
            endOfAllTurnState.OnReset();
        }

        /// <summary>
        /// Delegates entirely to ResetGameStateSOs.
        /// </summary>
        public void InitializeBattleResetGameStateSOs()
        {
            ResetGameStateSOs();
        }

        public void InitializeBattle()
        {
            // CheckSothisTutorial must run first for the tutorial to take over. The flag is then
            // cleared, so a later call enters initializeBattleState normally.
            if (!sothisTutorialActive)
            {
                SetState(initializeBattleState);
            }
            else
            {
                sothisTutorialHandler.PlayHighlightAnimationAndShowTooltip();
                sothisTutorialActive = false;
            }
        }

        public void CheckSothisTutorial()
        {
            // Matches only the character named Sothis with zero XP, at area index 0 and area level
            // index 0.
            if (playerData.CurrentCharacter.CharacterName == "Sothis" &&
                    playerData.CurrentCharacter.CharacterProgression.CharacterXP == 0 &&
                    mapHandler.CurrentAreaIndex == 0 &&
                    mapHandler.CurrentAreaLevelIndex == 0)
            {
                sothisTutorialActive = true;
                SetNoInteractionState();
                sothisTutorialHandler = Instantiate(sothisTutorialHandlerPrefab).GetComponent<SothisTutorialHandler>();
            }
        }

        private void Update()
        {
            // Run data advances only while the run is ongoing, the game is not paused and loading
            // is off.
            if (!runEnded && !InputManager.Instance.IsPaused && !loading)
            {
                playerRunData.Execute();
            }

            if (!disableCurrentStateInput)
            {
                if (!InputManager.Instance.IsPaused)
                {
                    currentState.Execute(Time.deltaTime);
                }
            }


            // Runs every frame regardless of pause, loading or disabled state input.
            for (int i = 0; i < alwaysActiveActions.Length; i++)
            {
                alwaysActiveActions[i].Execute(Time.deltaTime);
            }

            // This second list stops while paused and also whenever the joystick dynamic-input
            // check reports true.
            if (!InputManager.Instance.IsPaused && !InputManager.Instance.IsJoystickBeingUsedDynamicInput())
            {
                for (int i = 0; i < alwaysActiveDuringBattleSceneButOnPauseMenuActions.Length; i++)
                {
                    alwaysActiveDuringBattleSceneButOnPauseMenuActions[i].Execute(Time.deltaTime);
                }
            }
        }

        /// <summary>
        /// The guards run in order: the death state is terminal, same-state requests are ignored,
        /// then come the two queue locks. For example, SetState(actionsQueueState) while
        /// ActionQueueLock is true returns with currentState unchanged and no OnEndState call.
        /// skipOnEnd and skipOnStart suppress only the callbacks, not the assignment of
        /// currentState.
        /// </summary>
        public void SetState(GameState gameState, bool skipOnStart = false, bool skipOnEnd = false)
        {
            // Once in deathState, no other state can be entered through this method.
            if (currentState == deathState)
            {
                DebugExtensions.DebugLogIfVerbose($"GameStateManager: {gameState.name} Trying to enter another state when on death state", verbose);
                return;
            }

            if (currentState == gameState)
            {
                DebugExtensions.DebugLogIfVerbose($"GameStateManager: {gameState.name} Trying to enter same state again", verbose);
                return;
            }

            if (gameState == actionsQueueState && ActionQueueLock)
            {
                DebugExtensions.DebugLogIfVerbose($"GameStateManager: {gameState.name} Trying to enter ActionsQueueState with ActionQueueLock On", verbose);
                return;
            }

            if (gameState == endOfBattleState && EndOfBattleStateQueueLock)
            {
                DebugExtensions.DebugLogIfVerbose($"GameStateManager: {gameState.name} Trying to enter EndOfBattleState with EndOfBattleStateQueueLock On", verbose);
                return;
            }

            // OnEndState runs before previouslyGameState and currentState change, so the old state
            // still reads as current during its own teardown.
            if (currentState != null)
            {
                DebugExtensions.DebugLogIfVerbose($"============================== ON END STATE: {currentState.name}  ==================================", verbose);

                if (!skipOnEnd)
                {
                    currentState.OnEndState();
                }
            }

            previouslyGameState = currentState;

            // If the target equals the state just recorded as previous, previouslyGameState is
            // cleared rather than left pointing at the target itself. With no previous state, the
            // call falls back to chooseActionState.
            if (gameState == previouslyGameState)
            {
                DebugExtensions.DebugLogIfVerbose("GameStateManager: Trying to change to previously state", verbose);

                if (previouslyGameState != null)
                {
                    previouslyGameState = null;

                    currentState = gameState;

                    DebugExtensions.DebugLogIfVerbose($"============================== ON START PREVIOUSLY STATE: {currentState.name}  ==================================", verbose);

                    if (!skipOnStart)
                    {
                        currentState.OnStartState();
                    }
                }
                else
                {
                    DebugExtensions.DebugLogIfVerbose("GameStateManager: No previously state, go to default state ChooseActionState", verbose);

                    SetState(chooseActionState);
                }

                return;
            }

            DebugExtensions.DebugLogIfVerbose("GameStateManager: Trying to change to new state", verbose);

            // A null target clears currentState without calling any start callback.
            if (gameState == null)
            {
                DebugExtensions.DebugLogIfVerbose("GameStateManager: State null", verbose);
                currentState = gameState;
                return;
            }

            // currentState is assigned before OnStartState, so a SetState made from inside
            // OnStartState sees the new state as current and ends it normally.
            currentState = gameState;

            DebugExtensions.DebugLogIfVerbose($"============================== ON START STATE: {currentState.name}  ==================================", verbose);

            if (!skipOnStart)
            {
                currentState.OnStartState();
            }
        }

        public void SetNoInteractionState()
        {
            SetState(noInteractionState);
        }

        public void SetChooseActionState()
        {
            SetState(chooseActionState);
        }

        public void SetActionsQueueState()
        {
            SetState(actionsQueueState);
        }

        public void SetPlayerRewardStateState()
        {
            SetState(playerRewardState);
        }

        /// <summary>
        /// Unlike TryEnterEndOfBattleStateFirstTimeOnly, this neither checks nor sets
        /// endOfBattleStateAlreadyCalled.
        /// </summary>
        public void SetEndOfBattleStateWithQueueLockFalse()
        {
            GameStateManager.Instance.EndOfBattleStateQueueLock = false;
            SetState(endOfBattleState);
        }

        /// <summary>
        /// Picks the area index of the last boss: 0 in the demo, otherwise 3 when the current
        /// character has the heart enabled and 2 when not. Defeating a boss in that area ends the
        /// run. For example, outside the demo with the heart disabled, a boss defeated at area 2
        /// sets runEnded, while one at area 1 does not.
        /// </summary>
        public void OnBossDefeated()
        {
            int lastBossAreaIndex;

            if (gameController.IsDemo)
            {
                lastBossAreaIndex = 0;
            }
            else
            {
                if (playerData.CurrentCharacterAstreasHeartEnabled)
                {
                    lastBossAreaIndex = 3;
                }
                else
                {
                    lastBossAreaIndex = 2;
                }
            }

            if (mapHandler.CurrentAreaIndex == lastBossAreaIndex)
            {
                runEnded = true;
            }
        }

        /// <summary>
        /// Acts only during the player's turn and only from states outside the busy list below; a
        /// null current state also blocks it. The dice-choice states and deathState are not in this
        /// list, though SetState still refuses to leave deathState.
        /// </summary>
        public void TryEnterNoInteractionState()
        {
            var turnManager = TurnManager.Instance;

            if (turnManager.CurrentTurn == turnManager.PlayerTurn
                && currentState != actionsQueueState
                && currentState != drawDiceState
                && currentState != initializeBattleState
                && currentState != startPlayerTurnState
                && currentState != rerollingDiceState
                && currentState != endPlayerTurnState
                && currentState != mapState
                && currentState != precisionActionState
                && currentState != null)
            {
                SetNoInteractionState();
            }
        }

        /// <summary>
        /// The check runs when the delayed action fires, not when this is called, so it sees the
        /// turn and state at that later frame.
        /// </summary>
        public void TryEnterChooseActionState(WaitForFramesType waitForFramesType = WaitForFramesType.ThreeFrames)
        {
            System.Action tryEnterChooseActionStateAction = () =>
            {
                var turnManager = TurnManager.Instance;

                // This list is longer than the one in TryEnterNoInteractionState: any dice-choice,
                // post-battle, corruption or death state keeps the current state in place.
                if (turnManager.CurrentTurn == turnManager.PlayerTurn
                    && currentState != actionsQueueState
                    && currentState != drawDiceState
                    && currentState != initializeBattleState
                    && currentState != startPlayerTurnState
                    && currentState != rerollingDiceState
                    && currentState != diceTargetCastState
                    && currentState != chooseDiceState
                    && currentState != chooseDiceOnPoolState
                    && currentState != choosePlayerDiceState
                    && currentState != chooseEnemyDiceState
                    && currentState != endPlayerTurnState
                    && currentState != precisionActionState
                    && currentState != deathState
                    && currentState != endOfBattleState
                    && currentState != corruptPlayerState
                    && currentState != playerRewardState
                    && currentState != mapState
                    && currentState != null)
                {
                    SetChooseActionState();
                }
            };

            // ThreeFrames waits 3 frames. WaitToUpdateCorruptionFrames waits one more than the
            // battle handler's corruption delay, so a delay of 2 gives 3. Any other value leaves
            // 0, and the check runs immediately.
            int framesToWait = 0;

            if (waitForFramesType == WaitForFramesType.ThreeFrames)
            {
                framesToWait = 3;
            }
            else if (waitForFramesType == WaitForFramesType.WaitToUpdateCorruptionFrames)
            {
                framesToWait = BattleHandler.Instance.FramesToWaitToUpdateCorruption + 1;
            }

            if (framesToWait == 0)
            {
                tryEnterChooseActionStateAction();
            }
            else
            {
                InvokeAlternatives.InvokeAfterMultipleFrames(this, framesToWait, () =>
                {
                    tryEnterChooseActionStateAction();
                });
            }
        }
    }
}
