/*
 * Runs the start of the player's turn as a chain of steps passed one at a time to the
 * actions-queue state. On the first entry, init is false, so StartPlayerTurn resets per-turn data
 * and fills startTurnActivations with four steps in order. It then queues the first step and
 * switches to the queue state. Each later entry queues the next pending step. Once the list is
 * empty, it waits, switches to DrawDiceState, raises the corruption update and clears init. The
 * chain advances only when this state is started again. OnReset clears the pending list and init
 * so the next entry starts a fresh turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Astrea.BattleActions;
using GalreNia;
using UnityEngine;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "StartPlayerTurnState", menuName = "Data/Battle/Game States/Start Player Turn State")]
    public class StartPlayerTurnState : GameState
    {
        /// <summary>
        /// Pending start-of-turn steps in the order they were added. NonSerialized keeps them out
        /// of the asset's saved data.
        /// </summary>
        [NonSerialized] private List<IEnumerator> startTurnActivations = new();
        /// <summary>
        /// False means the next OnStartState begins a new turn. StartPlayerTurn sets it true, and
        /// SetDrawDiceState sets it false once the chain has finished.
        /// </summary>
        [NonSerialized] private bool init = false;
        [Header("Player Runes")]
        [SerializeField] private PlayerCurrentRunes playerCurrentRunes;
        [Header("Enemies")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("Events")]
        [SerializeField] private GalreNia.Events.VoidEvent OnUpdatePlayerCorruption;

        [Header("Components")]
        [SerializeField] private GalreNia.Variables.GameObjectReference playerGameObjectReference;
        [SerializeField] private CurrentCompanions currentCompanions;

        [Header("Omens")]
        [SerializeField] private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;
        [SerializeField] private PlayerDiceHolder playerDiceHolder;
        [Header("Debug")]
        [SerializeField] private bool verbose = false;

        public void OnReset()
        {
            startTurnActivations.Clear();
            init = false;
        }

        public override void OnStartState()
        {
            // The base start runs first, choosing the actions and raising the state-change events
            // before any turn logic.
            base.OnStartState();
            CoroutineHandler coroutineHandler = ReferenceSingleton<CoroutineHandler>.Instance;

            // Three cases: a first entry builds the chain; a re-entry with steps left queues the
            // next one; a re-entry with none left finishes the turn.
            if (!init)
            {
                coroutineHandler.Run(StartPlayerTurn());
            }
            else if (startTurnActivations.Count > 0)
            {
                ActivateNextStartTurnActivation();
            }
            else
            {
                DebugExtensions.DebugLogIfVerbose("No more activations", verbose);
                coroutineHandler.Run(SetDrawDiceState());
            }
        }

        private void ActivateNextStartTurnActivation()
        {
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            DebugExtensions.DebugLogIfVerbose("Activating Next Start Turn Activation", verbose);
            DebugExtensions.DebugLogIfVerbose("StartTurnActivations: " + startTurnActivations.Count, verbose);
            // Moves one pending step into the actions queue, then switches to that state so the
            // step runs there.
            gameStateManager.ActionsQueueState.EnqueueAction(startTurnActivations.PopFirst());
            gameStateManager.SetState(gameStateManager.ActionsQueueState);
        }

        private IEnumerator StartPlayerTurn()
        {
            Debug.Log($"============================== PLAYER TURN ==================================");

            startTurnActivations.Clear();
            // Set before the wait, so later entries advance the chain instead of rebuilding it.
            init = true;

            // Used rune indexes are kept from the previous turn while the player has the fallen
            // star.
            if (!playerCurrentRunes.PlayerHaveFallenStar) playerCurrentRunes.usedRuneIndexes.Clear();

            yield return new WaitForSeconds(0.15f);

            startBattleStartEndTurnOmensHandler.RestartOmensStartOfPlayerTurn();

            playerDiceHolder.RestartEffectsPerTurnCounters();

            // The steps run in this order: light shield beam omen, before-draw-dice effects,
            // start-of-turn omens, then player and companion start-turn effects. The iterator
            // methods in this class do not run their bodies until the queue steps through them, so
            // they read unit state at that later time.
            startTurnActivations.Add(startBattleStartEndTurnOmensHandler.ActivateLightShieldBeamOmenAction());
            startTurnActivations.Add(OnBeforeDrawDicePhaseEffects());
            startTurnActivations.Add(startBattleStartEndTurnOmensHandler.ActivateStartOfTurnOmenActions());
            startTurnActivations.Add(PlayerAndCompanionsStartTurnActivation());

            ActivateNextStartTurnActivation();
        }
        private IEnumerator OnBeforeDrawDicePhaseEffects()
        {
            bool needsToWait = false;
            // needsToWait gathers the result across the player, companions and enemies. If any of
            // them reports true, there is one 0.3 s pause, not one per unit.
            if (playerGameObjectReference.value.GetComponent<UnitEffects>().OnBeforeDrawDicePhaseEffects())
            {
                needsToWait = true;
            }

            Debug.Log("-------------OnBeforeDrawDicePhaseEffects currentCompanions.currentCompanions.RuntimeCompanions.Count: " + currentCompanions.RuntimeCompanions.Count);
            Debug.Log("-------------OnBeforeDrawDicePhaseEffects currentCompanions.ActiveCompanions.Count: " + currentCompanions.ActiveCompanions.Count);
            // Each active companion gets its before-draw effects. The null checks only log, and
            // the loop continues to the GetComponent and effect calls.
            for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
            {
                if( currentCompanions.ActiveCompanions[i] == null )
                {
                    Debug.Log("-------------OnBeforeDrawDicePhaseEffects currentCompanions.ActiveCompanions[i] IS NULL-------------");
                }
                UnitEffects currentCompanionUnitEffects = currentCompanions.ActiveCompanions[i].GetComponent<UnitEffects>();
                if( currentCompanionUnitEffects == null )
                {
                    Debug.Log("-------------OnBeforeDrawDicePhaseEffects currentCompanions.ActiveCompanions[i].GetComponent<UnitEffects>() IS NULL-------------");
                }
                if (currentCompanionUnitEffects.OnBeforeDrawDicePhaseEffects())
                {
                    needsToWait = true;
                }

            }

            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
            {
                if (currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().OnBeforeDrawDicePhaseEffects())
                {
                    needsToWait = true;
                }
            }

            if (needsToWait)
            {
                yield return new WaitForSeconds(0.3f);
            }

            float longestDelay = 0f;
            // Walks the decayed companions from last to first. longestDelay keeps the delay of the
            // last match found in this walk, which is the lowest matching index, not a maximum.
            // Zero skips the wait.
            for (int i = currentCompanions.DecayedCompanions.Count - 1; i >= 0; i--)
            {
                CompanionInitializer companionInitializerBeingRepaired = currentCompanions.DecayedCompanions[i].GetComponent<CompanionInitializer>();

                if (companionInitializerBeingRepaired.CheckSentinelBrokenTurnsCounter())
                {
                    longestDelay = companionInitializerBeingRepaired.SentinelAutoRepairHUD.CompanionRepairedAutomaticallyDelayForStartPlayerTurnState;
                }
            }

            if (longestDelay > 0)
            {
                yield return new WaitForSeconds(longestDelay);
            }
        }

        /// <summary>
        /// Applies start-of-turn effects to the player and then to each active companion. If any of
        /// them reports true, there is a single 0.3 s wait.
        /// </summary>
        private IEnumerator PlayerAndCompanionsStartTurnActivation()
        {
            UnitEffects playerUnitEffects = playerGameObjectReference.value.GetComponent<UnitEffects>();

            bool needsToWait = false;
            if (playerUnitEffects.OnStartTurnEffects())
            {
                needsToWait = true;
            }

            Debug.Log("-------------CompanionsStartTurnActivation currentCompanions.currentCompanions.RuntimeCompanions.Count: " + currentCompanions.RuntimeCompanions.Count);
            Debug.Log("-------------CompanionsStartTurnActivation currentCompanions.ActiveCompanions.Count: " + currentCompanions.ActiveCompanions.Count);
            for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
            {
                if( currentCompanions.ActiveCompanions[i] == null )
                {
                    Debug.Log("-------------CompanionsStartTurnActivation currentCompanions.ActiveCompanions[i] IS NULL-------------");
                }
                UnitEffects currentCompanionUnitEffects = currentCompanions.ActiveCompanions[i].GetComponent<UnitEffects>();
                if( currentCompanionUnitEffects == null )
                {
                    Debug.Log("-------------CompanionsStartTurnActivation currentCompanions.ActiveCompanions[i].GetComponent<UnitEffects>() IS NULL-------------");
                }
                if (currentCompanionUnitEffects.OnStartTurnEffects())
                {
                    needsToWait = true;
                }

            }

            if (needsToWait)
            {
                yield return new WaitForSeconds(0.3f);
            }
        }

        /// <summary>
        /// Final step of the chain: after 0.3 s it enters DrawDiceState, raises the corruption
        /// update, and clears init so the next entry starts a new turn.
        /// </summary>
        private IEnumerator SetDrawDiceState()
        {
            yield return new WaitForSeconds(0.3f);
            var stateManager = ReferenceSingleton<GameStateManager>.Instance;
            stateManager.SetState(stateManager.DrawDiceState);
            OnUpdatePlayerCorruption.Raise();
            init = false;
        }
    }
}
