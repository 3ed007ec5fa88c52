/*
 * Runs battle effects as coroutines in a fixed priority order, one step at a time, and routes the
 * game to its next state once all queues are empty. Other code fills the queues through the
 * Enqueue and Set methods, and OnStartState starts RunActions a couple of frames later unless a
 * run is already in progress. Each RunActions pass checks the queues from highest to lowest
 * priority. It runs either the first item of a sequential queue or a whole linked group at once,
 * then starts a fresh pass, so work added by a running item is picked up by priority. When a pass
 * finds every queue empty, EndActionQueueState raises the end event and picks the next state from
 * turn and state data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using Astrea.BattleActions;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "ActionsQueueState",
        menuName = "Data/Battle/Game States/ActionsQueue State")]
    public class ActionsQueueState : GameState
    {
        [Header("Assets")]
        [SerializeField] private CorruptionSourcePurgedHandler corruptionSourcePurgedHandler = null;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals = null;
        [SerializeField] private GameObjectReference runesPanelGameObjectReference = null;

        [Header("Events")]
        [SerializeField] private VoidEvent OnActionsOnQueueEnded = null;

        [Header("Debug")]
        [SerializeField] private bool verbose = false;

        /// <summary>
        /// Each list is the queue for one priority level; RunActions examines them in its own
        /// order, not in the order they are declared.
        /// </summary>
        [NonSerialized] private List<IEnumerator> onBeforeAllActionsCoroutines = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> companionAndEnemyDefeatSetupCoroutines = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> companionAndEnemyDefeatAnimationCoroutines = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> companionAndEnemyDefeatActionsCoroutines = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> astreaBallCoroutines = new List<IEnumerator>();
        /// <summary>
        /// Single-slot queue: it holds at most one coroutine and is cleared after that coroutine
        /// runs.
        /// </summary>
        [NonSerialized] private IEnumerator astreaFirstPhaseDefeatedCoroutine = null;
        [NonSerialized] private List<IEnumerator> enemyLeavingAnimationCoroutines = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> playerLoseHeartCoroutine = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> startOfTurnActionsCoroutines = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> nefariousPulseDischargeRuinActionsCoroutines = new List<IEnumerator>();
        [NonSerialized] private IEnumerator aphoticInstinctAction = null;
        [NonSerialized] private List<IEnumerator> afflictionReliefHealbotActionsCoroutines = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> beforeMainActionsCoroutine = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> mainActionsCoroutines = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> afterMainActionsCoroutines = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> afterAfterMainActionsCoroutines = new List<IEnumerator>();

        /// <summary>
        /// RunActions also sets this true at the start of each pass, and OnStartState refuses to
        /// start a second loop while it is true.
        /// </summary>
        [NonSerialized] private bool actionsQueueExecuting = false; // Must be set to false when the Game Over Animation Coroutine Starts to stop executing actions
        /// <summary>
        /// Both flags are cleared at the end of EndActionQueueState and in OnReset, so they last
        /// only until the queues next run empty.
        /// </summary>
        [NonSerialized] public bool CorruptionSourcePurged = false;
        [NonSerialized] public bool DisableEnqueueNormalPurifyCorruptCoroutineAction = false;
        /// <summary>
        /// Number of coroutines in the running linked group that have not finished yet.
        /// </summary>
        [NonSerialized] private int linkedActionsEndedCounter = 0;

        public CurrentCorruptedAnimals CurrentCorruptedAnimals => currentCorruptedAnimals;
        public VoidEvent OnActionsOnQueueEndedRef => OnActionsOnQueueEnded;

        public void SetActionsQueueExecuting(bool value)
        {
            actionsQueueExecuting = value;
        }

        /// <summary>
        /// Empties every queue and slot and clears the flags and counter; coroutines already
        /// started are not touched by this.
        /// </summary>
        public void OnReset()
        {
            onBeforeAllActionsCoroutines.Clear();
            ResetOnDeathActions();
            ResetStartTurnActions();
            ResetMainActions();
            actionsQueueExecuting = false;
            CorruptionSourcePurged = false;
            DisableEnqueueNormalPurifyCorruptCoroutineAction = false;
            linkedActionsEndedCounter = 0;
        }

        private void ResetOnDeathActions()
        {
            companionAndEnemyDefeatSetupCoroutines.Clear();
            companionAndEnemyDefeatAnimationCoroutines.Clear();
            companionAndEnemyDefeatActionsCoroutines.Clear();
            
            astreaBallCoroutines.Clear();
            astreaFirstPhaseDefeatedCoroutine = null;
            enemyLeavingAnimationCoroutines.Clear();
            
            playerLoseHeartCoroutine.Clear();
        }

        private void ResetStartTurnActions()
        {
            startOfTurnActionsCoroutines.Clear();
            aphoticInstinctAction = null;
            afflictionReliefHealbotActionsCoroutines.Clear();
            nefariousPulseDischargeRuinActionsCoroutines.Clear();
        }
        
        private void ResetMainActions()
        {
            beforeMainActionsCoroutine.Clear();
            mainActionsCoroutines.Clear();
            afterMainActionsCoroutines.Clear();
            afterAfterMainActionsCoroutines.Clear();
        }

        /// <summary>
        /// True while a run is marked in progress or while any queue or single slot still holds
        /// work; the single slots count when they are non-null.
        /// </summary>
        public bool IsAnyActionOnQueuesOrAnyActionsExecuting()
        {
            return actionsQueueExecuting ||
                onBeforeAllActionsCoroutines.Count > 0 ||
                companionAndEnemyDefeatSetupCoroutines.Count > 0 ||
                companionAndEnemyDefeatAnimationCoroutines.Count > 0 ||
                companionAndEnemyDefeatActionsCoroutines.Count > 0 ||
                astreaBallCoroutines.Count > 0 ||
                astreaFirstPhaseDefeatedCoroutine != null ||
                enemyLeavingAnimationCoroutines.Count > 0 ||
                playerLoseHeartCoroutine.Count > 0 || 
                startOfTurnActionsCoroutines.Count > 0 ||
                nefariousPulseDischargeRuinActionsCoroutines.Count > 0 ||
                aphoticInstinctAction != null ||
                afflictionReliefHealbotActionsCoroutines.Count > 0 ||
                beforeMainActionsCoroutine.Count > 0 ||
                mainActionsCoroutines.Count > 0 ||
                afterMainActionsCoroutines.Count > 0 ||
                afterAfterMainActionsCoroutines.Count > 0;
        }

        public void EnqueueOnBeforeAllActionsAction(IEnumerator actionCoroutine)
        {
            onBeforeAllActionsCoroutines.Add(actionCoroutine);
        }
        
        public void EnqueueCompanionAndEnemyDefeatSetupCoroutines(IEnumerator actionCoroutine)
        {
            Debug.Log("EnqueueCompanionAndEnemyDefeatSetupCoroutines");
            companionAndEnemyDefeatSetupCoroutines.Add(actionCoroutine); 
        }
        
        public void EnqueueCompanionAndEnemyDefeatAnimationCoroutines(IEnumerator actionCoroutine)
        {
            Debug.Log("EnqueueCompanionAndEnemyDefeatAnimationCoroutines");
            companionAndEnemyDefeatAnimationCoroutines.Add(actionCoroutine);
        }

        public void EnqueueCompanionAndEnemyDefeatAction(IEnumerator actionCoroutine)
        {
            companionAndEnemyDefeatActionsCoroutines.Add(actionCoroutine); 
        }

        public void EnqueueAstreaBallAction(IEnumerator actionCoroutine)
        {
            Debug.Log("----- EnqueueAstreaBallAction -----");
            astreaBallCoroutines.Add(actionCoroutine);
        }

        /// <summary>
        /// The first caller wins: later calls are ignored until RunActions has run the stored
        /// coroutine and cleared the slot.
        /// </summary>
        public void SetAstreaFirstPhaseDefeatedAction(IEnumerator actionCoroutine)
        {
            if (astreaFirstPhaseDefeatedCoroutine == null)
            {
                astreaFirstPhaseDefeatedCoroutine = actionCoroutine;
            }
        }

        public void EnqueueEnemyLeavingAnimationAction(IEnumerator actionCoroutine)
        {
            enemyLeavingAnimationCoroutines.Add(actionCoroutine); 
        }

        /// <summary>
        /// Despite the Set name this appends, so several calls queue several coroutines, and they
        /// run one per pass.
        /// </summary>
        public void SetPlayerLoseHeartCoroutine(IEnumerator actionCoroutine)
        {
            playerLoseHeartCoroutine.Add(actionCoroutine);
        }

        public void EnqueueStartOfTurnAction(IEnumerator actionCoroutine)
        {
            startOfTurnActionsCoroutines.Add(actionCoroutine);
        }
        
        /// <summary>
        /// Puts the coroutine ahead of those already waiting, so it is the next start-of-turn item
        /// popped.
        /// </summary>
        public void InsertAsNextStartOfTurnAction(IEnumerator actionCoroutine)
        {
            startOfTurnActionsCoroutines.Insert(0, actionCoroutine);
        }

        public void EnqueueNefariousPulseDischargeRuinAction(IEnumerator actionCoroutine)
        {
            nefariousPulseDischargeRuinActionsCoroutines.Add(actionCoroutine); 
        }

        /// <summary>
        /// Overwrites any coroutine already stored here that has not run yet.
        /// </summary>
        public void SetAphoticInstinctAction(IEnumerator actionCoroutine)
        {
            aphoticInstinctAction = actionCoroutine; 
        }

        public void EnqueueAfflictionReliefHealbotForcefulStreamAction(IEnumerator actionCoroutine)
        {
            afflictionReliefHealbotActionsCoroutines.Add(actionCoroutine); 
        }

        public void EnqueueBeforeMainActionAction(IEnumerator actionCoroutine)
        {
            beforeMainActionsCoroutine.Add(actionCoroutine);
        }
        
        public void EnqueueAction(IEnumerator actionCoroutine)
        {
            mainActionsCoroutines.Add(actionCoroutine);
            DebugExtensions.DebugLogIfVerbose("Action Enqueued", verbose);
        }

        public void EnqueueAfterAction(IEnumerator actionCoroutine)
        {
            afterMainActionsCoroutines.Add(actionCoroutine);
        }

        public void EnqueueAfterAfterAction(IEnumerator actionCoroutine)
        {
            afterAfterMainActionsCoroutines.Add(actionCoroutine);
        }

        /// <summary>
        /// Does nothing while DisableEnqueueNormalPurifyCorruptCoroutineAction is set; that flag is
        /// cleared when the queues next run empty.
        /// </summary>
        public void EnqueueNormalPurifyCorruptCoroutineAction()
        {
            if (DisableEnqueueNormalPurifyCorruptCoroutineAction)
            {
                DebugExtensions.DebugLogIfVerbose("DisableEnqueueNormalPurifyCorruptCoroutineAction", verbose);
                return;
            }
            DebugExtensions.DebugLogIfVerbose("EnqueueNormalPurifyCorruptCoroutineAction", verbose);
            // Goes into the main queue like any other main action.
            EnqueueAction(NormalPurifyCorruptCoroutine());
        }

        private IEnumerator NormalPurifyCorruptCoroutine()
        {
            Debug.Log("NormalPurifyCorruptCoroutine: Start");
            // This is only a pause, 0.1 s in development builds and 0.2 s otherwise, measured in
            // scaled game time by WaitForSeconds.
            yield return UnityEngine.Debug.isDebugBuild ? new WaitForSeconds(0.1f) : new WaitForSeconds(0.2f);
            Debug.Log("NormalPurifyCorruptCoroutine: End");
        }
        
        public override void OnStartState()
        {
            // The base call clears the input vertical lists even when a run is already in
            // progress.
            base.OnStartState();
            // Prevents a second RunActions loop from running alongside the first; the running loop
            // picks up newly queued work by itself.
            if (actionsQueueExecuting)
            {
                Debug.Log("Actions Queue Already Executing");
                return;
            }
            // Wait until all setup actions are executed and additional setup 
            InvokeAlternatives.InvokeAfterMultipleFrames(CoroutineHandler.Instance, 2, () =>
            {
                CoroutineHandler.Instance.Run(RunActions());
            });
        }

        /// <summary>
        /// One pass of the queue loop: it serves the highest-priority pending work and schedules
        /// the next pass, and it ends the queue state only when a pass finds nothing to run. Every
        /// branch except the last returns right after starting its work, so exactly one queue is
        /// served per pass.
        /// </summary>
        IEnumerator RunActions()
        {
            GameStateManager gameStateManager = GameStateManager.Instance;
            // End Actions Queue State If Player Lost Heart
            if (gameStateManager.CurrentState == gameStateManager.DeathState ||
                gameStateManager.CurrentState == gameStateManager.RerollingDiceState)
            {
                // The queues keep their items here, and EndActionQueueState is not called, so no
                // end event is raised.
                actionsQueueExecuting = false;
                yield break;
            }

            GameplayHandler.Instance.SetTimeScaleSpeedBasedOnBattleSpeed();
            
            // Set before the frame wait so callers see a run in progress during that wait.
            actionsQueueExecuting = true;
            CoroutineHandler coroutineHandler = CoroutineHandler.Instance;
            // There are seven end-of-frame waits on every pass, so each sequential item waits at
            // least seven frames before it starts.
            for (int i = 0; i < 7; i++)
            {
                yield return new WaitForEndOfFrame();
            }

            #region Prioritize StartOfLevelBeforeAllActions
            // Start-of-level work runs before everything else, including defeats.
            if (onBeforeAllActionsCoroutines.Count > 0)
            {
                yield return RunActionsEnqueued(onBeforeAllActionsCoroutines);
                yield break;
            }
            #endregion

            #region Prioritize DefeatAnimations
            // The defeat queues are served in this order: setup, then defeat actions, then
            // animations, which differs from the order they are declared in.
            if (companionAndEnemyDefeatSetupCoroutines.Count > 0)
            {
                // Linked: every queued coroutine starts at once, and the next pass begins only
                // after all of them finish.
                RunActionsLinked(companionAndEnemyDefeatSetupCoroutines);
                yield break;
            }
            if (companionAndEnemyDefeatActionsCoroutines.Count > 0)
            {
                RunActionsLinked(companionAndEnemyDefeatActionsCoroutines);
                yield break;
            }
            if (companionAndEnemyDefeatAnimationCoroutines.Count > 0)
            {
                RunActionsLinked(companionAndEnemyDefeatAnimationCoroutines);
                yield break;
            }
            #endregion
            
            if (astreaBallCoroutines.Count > 0)
            {
                Debug.Log("----- astreaBallCoroutines.Count > 0 -----");
                RunActionsLinked(astreaBallCoroutines);
                yield break;
            }

            if (astreaFirstPhaseDefeatedCoroutine != null)
            {
                // Runs the single coroutine and clears the slot only afterwards. It then starts a
                // new pass directly, without the three-frame gap used after linked groups.
                yield return coroutineHandler.Run(astreaFirstPhaseDefeatedCoroutine);
                astreaFirstPhaseDefeatedCoroutine = null;
                coroutineHandler.Run(RunActions());
                yield break;
            }

            if (enemyLeavingAnimationCoroutines.Count > 0) 
            {
                RunActionsLinked(enemyLeavingAnimationCoroutines); 
                yield break;
            }
            
            // A lost heart is handled after defeat and leaving animations but before start-of-turn
            // work.
            if(playerLoseHeartCoroutine.Count > 0)
            {
                yield return RunActionsEnqueued(playerLoseHeartCoroutine);
                yield break;
            }
            
            if (nefariousPulseDischargeRuinActionsCoroutines.Count > 0) 
            {
                RunActionsLinked(nefariousPulseDischargeRuinActionsCoroutines); 
                yield break;
            }
            
            if (startOfTurnActionsCoroutines.Count > 0)
            {
                // Sequential: only the first item runs, and the rest wait for later passes, so any
                // higher-priority work queued meanwhile goes first.
                yield return RunActionsEnqueued(startOfTurnActionsCoroutines);
                yield break;
            }
            
            if (aphoticInstinctAction != null)
            {
                yield return coroutineHandler.Run(aphoticInstinctAction);
                aphoticInstinctAction = null;
                coroutineHandler.Run(RunActions());
                yield break;
            }
            
            if (afflictionReliefHealbotActionsCoroutines.Count > 0) 
            {
                RunActionsLinked(afflictionReliefHealbotActionsCoroutines);
                yield break;
            }

            if (beforeMainActionsCoroutine.Count > 0)
            {
                yield return RunActionsEnqueued(beforeMainActionsCoroutine);
                yield break;
            }

            if (mainActionsCoroutines.Count > 0)
            {
                Debug.Log("MainsActionCoroutines");
                yield return RunActionsEnqueued(mainActionsCoroutines);
                yield break;
            }
            
            if (afterMainActionsCoroutines.Count > 0)
            {
                yield return RunActionsEnqueued(afterMainActionsCoroutines);
                yield break;
            }
            
            if (afterAfterMainActionsCoroutines.Count > 0)
            {
                yield return RunActionsEnqueued(afterAfterMainActionsCoroutines);
                yield break;
            }
            
            // Reached only when every queue and slot checked above is empty.
            EndActionQueueState();
        }

        /// <summary>
        /// Clears the queue before starting the group, so coroutines added to it while the group
        /// runs form a later group. The counter is set to the group size; with three coroutines it
        /// goes 3, 2, 1, 0, and the one that finishes last starts the next pass.
        /// </summary>
        private void RunActionsLinked(List<IEnumerator> actionsList)
        {
            CoroutineHandler coroutineHandler = CoroutineHandler.Instance;
            List<IEnumerator> duplicate = actionsList.Duplicate();
            actionsList.Clear();

            linkedActionsEndedCounter = duplicate.Count;
            
            for (int i = 0; i < duplicate.Count; i++)
            {
                coroutineHandler.Run(RunActionLinked(duplicate[i]));
            }
        }

        /// <summary>
        /// Wraps one coroutine so that its end is counted; the wrappers of a group run
        /// concurrently.
        /// </summary>
        private IEnumerator RunActionLinked(IEnumerator action)
        {
            CoroutineHandler coroutineHandler = CoroutineHandler.Instance;
            yield return coroutineHandler.Run(action);
            OnLinkedActionEnded();
        }
        
        /// <summary>
        /// Only the decrement that reaches zero schedules the follow-up, so the next pass starts
        /// once per group.
        /// </summary>
        private void OnLinkedActionEnded()
        {
            linkedActionsEndedCounter--;
            if (linkedActionsEndedCounter == 0)
            {
                // Changed WaitForEndOfFrame to 3, seems more consitent this way 
                CoroutineHandler.Instance.Run(AfterLinkedActionsCoroutine());
            }
        }
        
        private IEnumerator AfterLinkedActionsCoroutine()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            // Starts the next pass, which then adds its own seven-frame wait on top of these
            // three.
            CoroutineHandler.Instance.Run(RunActions());
        }

        /// <summary>
        /// Removes the first coroutine with PopFirst, waits for it, then starts a fresh pass. For
        /// example, if a main action queues a defeat setup, the next pass runs that setup before
        /// the remaining main actions.
        /// </summary>
        private IEnumerator RunActionsEnqueued(List<IEnumerator> actionsList)
        {
            CoroutineHandler coroutineHandler = CoroutineHandler.Instance;
            yield return coroutineHandler.Run(actionsList.PopFirst());
            coroutineHandler.Run(RunActions());
        }

        /// <summary>
        /// Routes to the next state once the queues are empty. In DeathState, only the two flag
        /// resets at the end run: actionsQueueExecuting keeps its value and the end event is not
        /// raised.
        /// </summary>
        private void EndActionQueueState()
        {
            GameStateManager gameStateManager = GameStateManager.Instance;
            if (gameStateManager.CurrentState != gameStateManager.DeathState)
            {
                actionsQueueExecuting = false;
                // Raised before any of the state changes below.
                OnActionsOnQueueEnded.Raise();
                DebugExtensions.DebugLogIfVerbose("OnActionsOnQueueEnded", verbose);
                
                // A purged source both notifies the handler here and ends the player turn in the
                // next check.
                if (CorruptionSourcePurged)
                {
                    DebugExtensions.DebugLogIfVerbose("CorruptionSourcePurged", verbose);
                    corruptionSourcePurgedHandler.CorruptionSourcePurged();
                }

                // The first matching branch wins, so having no active corrupted animals also ends
                // the player turn, whoever's turn it is.
                if (CorruptionSourcePurged || currentCorruptedAnimals.activeCorruptedAnimals.Count == 0)
                {
                    DebugExtensions.DebugLogIfVerbose("Calling End Player Turn State", verbose);
                    GameStateManager.Instance.TryEnterEndPlayerTurnStateIfNotEndOfBattleStateAlreadyCalled(false);
                }
                // If enemy turn, call corrupt player state
                else if (TurnManager.Instance.CurrentTurn == TurnManager.Instance.EnemyTurn)
                {
                    gameStateManager.SetState(gameStateManager.CorruptPlayerState, false, false);
                }
                else if (TurnManager.Instance.CurrentTurn == TurnManager.Instance.EndOfAllTurn)
                {
                    gameStateManager.SetState(gameStateManager.EndOfAllTurnState, false, false);
                }
                // If currently returned from StartPlayerTurn / EndPlayerTurn / ChooseDiceOnPool negatives, set current state to previous state
                else if (gameStateManager.PreviouslyGameState == gameStateManager.StartPlayerTurnState ||
                    gameStateManager.PreviouslyGameState == gameStateManager.EndPlayerTurnState ||
                    gameStateManager.PreviouslyGameState == gameStateManager.ChooseDiceOnPoolState)
                {
                    // Returns to that previous state rather than choosing a new one.
                    gameStateManager.SetState(gameStateManager.PreviouslyGameState, false, false);
                }
                // else if currently at StartPlayerTurn/ StartEnemyTurn.../ EntertheDawn start turn state waits for finishing all queue
                else if(gameStateManager.CurrentState != gameStateManager.RerollingDiceState &&
                  gameStateManager.CurrentState != gameStateManager.StartPlayerTurnState &&
                  gameStateManager.CurrentState != gameStateManager.EndPlayerTurnState &&
                  gameStateManager.CurrentState != gameStateManager.DrawDiceState &&
                  gameStateManager.CurrentState != gameStateManager.ChooseDiceOnPoolState &&
                  gameStateManager.CurrentState != gameStateManager.PrecisionActionState &&
                  TurnManager.Instance.CurrentTurn != TurnManager.Instance.DrawTurn &&
                  TurnManager.Instance.CurrentTurn != null)
                {
                    // Reached in the remaining states outside the draw turn, when a turn is set;
                    // the time scale is reset before the player chooses an action.
                    GameplayHandler.Instance.ResetTimeScale();
                    if (!GameStateManager.Instance.EndOfBattleStateAlreadyCalled)
                    {
                        CoroutineHandler.Instance.Run(WaitUntilAllDiceAreOnHandEnterChooseActionState());   
                    }
                }
                else if(TurnManager.Instance.CurrentTurn == TurnManager.Instance.DrawTurn)
                {
                    if (BattleHandler.Instance.RollingStars)
                    {
                        if (currentCorruptedAnimals.IsAnyEnemyActive())
                        {
                            TurnManager.Instance.StartNextTurn();
                        }
                    }
                    else if (BattleHandler.Instance.Boost || BattleHandler.Instance.LinkBoost)
                    {
                        if (currentCorruptedAnimals.IsAnyEnemyActive() && !AssetsReference.Instance.MiscOmensHandler.IsBottledAuroraActive())
                        {
                            TurnManager.Instance.StartNextTurn();
                        }
                    }
                    
                    // All three draw-turn flags are cleared whether or not the turn advanced.
                    BattleHandler.Instance.Boost = false;
                    BattleHandler.Instance.LinkBoost = false;
                    BattleHandler.Instance.RollingStars = false;
                }
            }
            
            // These resets happen on every path, including DeathState.
            CorruptionSourcePurged = false;
            DisableEnqueueNormalPurifyCorruptCoroutineAction = false;
        }

        // Wait until all dice are added to the hand before entering choose action state, this prevents conflict issues with OnDiceAddedToHand
        IEnumerator WaitUntilAllDiceAreOnHandEnterChooseActionState()
        {
            // The hand list is read once, and the wait below checks only these dice.
            List<DiceInstance> diceHand = PlayerDiceManager.Instance.GetAllDicesFromHand();
            // Stop Dragging all dices/runes
            for (int i = 0; i < diceHand.Count; i++)
            {
                // Dragged dice are released first so they can return to OnHand and the wait can
                // finish.
                if (diceHand[i].DiceState == DiceState.Dragged)
                {
                    diceHand[i].StopFollowingMouse();
                }
            }
            List<RuneInstance> runeInstances = runesPanelGameObjectReference.value.GetComponent<RunesPanel>().runeInstances;
            for (int i = 0; i < runeInstances.Count; i++)
            {
                // Null rune entries are skipped here and in the wait.
                if (runeInstances[i] != null && runeInstances[i].Dragging)
                {
                    runeInstances[i].StopFollowingMouse();
                }
            }
            
            // Polled once per frame until every die in the list is OnHand and no rune is being
            // dragged.
            yield return new WaitUntil(() =>
            {
                for (int i = 0; i < diceHand.Count; i++)
                {
                    if (diceHand[i].DiceState != DiceState.OnHand)
                    {
                        return false;
                    }
                }
                for (int i = 0; i < runeInstances.Count; i++)
                {
                    if (runeInstances[i] != null && runeInstances[i].Dragging)
                    {
                        return false;
                    }
                }
                return true;
            });
            
            GameStateManager.Instance.SetChooseActionState();
        }
    }
}
