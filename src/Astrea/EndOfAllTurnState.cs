/*
 * Game state entered after all turns. On the first entry it raises the end-of-all-turns event and
 * waits briefly. It then re-enters itself to start the next turn, unless the actions queue state
 * has taken over.
 */
using Astrea.GameStates;
using System.Collections;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EndOfAllTurnState", menuName = "Data/Battle/Game States/EndOfAllTurn State")]
    public class EndOfAllTurnState : GameState
    {
        [Header("Events")]
        [SerializeField] private GalreNia.Events.VoidEvent OnEndOfAllTurns;

        /// <summary>
        /// Set when the event has fired; the next OnStartState call takes the branch that starts
        /// the next turn and clears it.
        /// </summary>
        [System.NonSerialized] private bool isInitialized = false;

        public void OnReset()
        {
            isInitialized = false;
        }

        public override void OnStartState()
        {
            base.OnStartState();

            if (!isInitialized)
            {
                ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.Run(StartEndOfAllTurns());
            }
            else
            {
                ReferenceSingleton<TurnManager>.Instance.StartNextTurn();
                isInitialized = false;
            }
        }

        IEnumerator StartEndOfAllTurns()
        {
            Debug.Log("============================== END OF ALL TURN ==================================");
            isInitialized = true;
            OnEndOfAllTurns.Raise();

            yield return new WaitForSeconds(0.15f);

            // If the actions queue is running, the flag stays set, so a later entry into this
            // state goes straight to the next turn.
            if (ReferenceSingleton<GameStateManager>.Instance.CurrentState != ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState)
            {
                OnStartState();
            }
        }

        public override void OnEndState()
        {
        }
    }
}
