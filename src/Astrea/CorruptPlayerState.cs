/*
 * Runs the enemy side of a battle as a game state that is entered again after each queued action.
 * On the first entry (isInit false), a coroutine waits, builds a list of activation coroutines for
 * every active corrupted animal, and hands the first one to ActionsQueueState. Each later entry
 * pops and runs the next activation. Once the list is empty, the state advances the turn and
 * clears isInit. A purge of the corruption source sets a flag that cuts the remaining activations
 * short on the next entry. OnReset puts all runtime fields back to their starting values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalreNia;
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptPlayerState", menuName = "Data/Battle/Game States/Corrupt Player State")]
    public class CorruptPlayerState : GameStates.GameState
    {
        [Header("Active Enemies")]
        [SerializeField] CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("Events")]
        [SerializeField] GalreNia.Events.VoidEvent OnEndCorruptPlayerState;

        [SerializeField] GalreNia.Events.VoidEvent OnStartCorruptPlayerState;

        [Header("Debug")]
        [SerializeField] bool verbose = false;

        /// <summary>
        /// Not serialized by Unity, so this runtime list is never written into the asset. It is
        /// emptied at the start of each enemy turn.
        /// </summary>
        [NonSerialized] List<IEnumerator> enemiesActivations = new List<IEnumerator>();

        /// <summary>
        /// Checked only on re-entries (isInit true), after the first activation has been handed
        /// off.
        /// </summary>
        [NonSerialized] bool stopEnemiesAttacks;
        /// <summary>
        /// Separates the first entry of an enemy turn from re-entries. It is cleared on every path
        /// that ends the turn.
        /// </summary>
        [NonSerialized] bool isInit = false;
        List<GameObject> activeCorruptedAnimals => currentCorruptedAnimals.activeCorruptedAnimals;

        public void OnReset()
        {
            enemiesActivations.Clear();
            stopEnemiesAttacks = false;
            isInit = false;
        }

        /// <summary>
        /// Does not interrupt the action already running. It takes effect the next time
        /// OnStartState runs.
        /// </summary>
        public void OnCorruptionSourcePurged()
        {
            stopEnemiesAttacks = true;
        }

        public override void OnStartState()
        {
            base.OnStartState();
            
            DebugExtensions.DebugLogIfVerbose("EnemiesActivations: " + enemiesActivations.Count, verbose);

            GameStateManager gameStateManager = GameStateManager.Instance;
            TurnManager turnManager = TurnManager.Instance;

            if (!isInit)
            {
                // Returns at once. The coroutine keeps running on CoroutineHandler and starts the
                // first activation itself.
                CoroutineHandler.Instance.Run(StartEnemiesTurn());
                return;
            }

            if (stopEnemiesAttacks)
            {
                DebugExtensions.DebugLogIfVerbose("Stop attacks", verbose);
                // Activations still queued are abandoned and cleared at the next StartEnemiesTurn.
                // The turn changes without calling the new turn's OnStartTurn, so the
                // choose-action state is set directly here.
                turnManager.StartNextTurnWithNoActivations();
                gameStateManager.SetChooseActionState();

                isInit = false;
                return;
            }

            // One activation per entry. ActionsQueueState re-enters this state after each one.
            if (enemiesActivations.Count > 0)
            {
                ActivateNextEnemyActivation();
                return;
            }
            
            // The queue has run out and no corrupted animals remain active. Instead of starting
            // the next turn normally, the player turn is ended unless the end-of-battle state was
            // already requested.
            if (currentCorruptedAnimals.activeCorruptedAnimals.Count == 0)
            {
                turnManager.StartNextTurnWithNoActivations();
                GameStateManager.Instance.TryEnterEndPlayerTurnStateIfNotEndOfBattleStateAlreadyCalled(false);

                isInit = false;
                return;
            }

            DebugExtensions.DebugLogIfVerbose("No more activations", verbose);
            
            // Normal end. StartNextTurn calls the next Turn's OnStartTurn, unlike the
            // no-activation variant above.
            OnEndCorruptPlayerState.Raise();
            turnManager.StartNextTurn();

            isInit = false;
            return;
        }

        void ActivateNextEnemyActivation()
        {
            GameStateManager gameStateManager = GameStateManager.Instance;

            DebugExtensions.DebugLogIfVerbose("Activating Next Enemy Activation", verbose);

            // PopFirst takes from the front, so activations run in the order they were added.
            gameStateManager.ActionsQueueState.EnqueueAction(enemiesActivations.PopFirst());
            gameStateManager.SetState(gameStateManager.ActionsQueueState, false, false);
        }

        IEnumerator StartEnemiesTurn()
        {
            Debug.Log("============================== ENEMY TURN ==================================");
            enemiesActivations.Clear();
            stopEnemiesAttacks = false;
            isInit = true;

            DebugExtensions.DebugLogIfVerbose("EnemiesActivations: " + enemiesActivations.Count, verbose);

            yield return new WaitForSeconds(0.8f);

            OnStartCorruptPlayerState.Raise();

            // Per animal, the order is: start-of-turn, basic dice attack if spawned, boost dice
            // attack only when basic dice also spawned, end-of-turn, and reset. For example, one
            // animal with both dice and one with none give 5 + 3 = 8 entries.
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                CorruptedAnimalActivation corruptedAnimalActivation = activeCorruptedAnimals[i].GetComponent<CorruptedAnimalActivation>();

                enemiesActivations.Add(corruptedAnimalActivation.StartTurnActivation());

                if (corruptedAnimalActivation.BasicDiceSpawned)
                {
                    enemiesActivations.Add(corruptedAnimalActivation.BasicDiceActivation(AnimationType.Attack));
                    if (corruptedAnimalActivation.BoostDiceSpawned)
                    {
                        enemiesActivations.Add(corruptedAnimalActivation.BoostDiceActivation(AnimationType.Attack));
                    }
                }

                enemiesActivations.Add(corruptedAnimalActivation.EndOfTurnActivation());
                enemiesActivations.Add(corruptedAnimalActivation.EndOfTurnResetActivation());
            }

            DebugExtensions.DebugLogIfVerbose("EnemiesActivations: " + enemiesActivations.Count, verbose);

            // If no enemies are active, the queue stays empty and the turn advances silently
            // instead.
            if (enemiesActivations.Count > 0)
            {
                ActivateNextEnemyActivation();
            }
            else
            {
                TurnManager.Instance.StartNextTurnWithNoActivations();
                GameStateManager.Instance.TryEnterEndPlayerTurnStateIfNotEndOfBattleStateAlreadyCalled(false);
                isInit = false;
            }

            yield break;
        }
        /// <summary>
        /// Left empty so the list and flags survive between the repeated entries of this state.
        /// </summary>
        public override void OnEndState()
        {
            
        }
    }
}
