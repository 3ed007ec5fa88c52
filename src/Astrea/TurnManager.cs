/*
 * Keeps the battle's ordered array of Turn assets and moves through it. StartNextTurn advances by
 * one and JumpNextTurn by two, both wrapping to index 0 and running OnEndTurn and OnStartTurn
 * through SetTurn. StartNextTurnWithNoActivations advances the same way but only swaps currentTurn
 * and rebroadcasts the name. It is used when a state such as CorruptPlayerState chooses the
 * follow-up game state itself. Ambush and run-data setup are forwarded per battle.
 */
using UnityEngine;

namespace Astrea
{
    public class TurnManager : ReferenceSingleton<TurnManager>
    {
        [Header("Turns Map")]
        [SerializeField] private PlayerTurn playerTurn;
        [SerializeField] private EnemyTurn enemyTurn;
        [SerializeField] private DrawTurn drawTurn;
        [SerializeField] private EndOfAllTurn endOfAllTurn;

        [Header("Player Data")]
        [SerializeField] PlayerRunData playerRunData;

        [Header("Runtime")]
        [SerializeField] int turnIndex;
        /// <summary>
        /// SetPlayerTurnTutorial overwrites index 1, so the player turn is expected at that
        /// position.
        /// </summary>
        [SerializeField] private Turn[] turns;
        [SerializeField] private Turn currentTurn;
        [SerializeField] private Turn previousTurn;
        bool ambushBattle;
        

        public PlayerTurn PlayerTurn => playerTurn;
        public EnemyTurn EnemyTurn => enemyTurn;
        public DrawTurn DrawTurn => drawTurn;
        public EndOfAllTurn EndOfAllTurn => endOfAllTurn;
        public Turn CurrentTurn => currentTurn;
        public  bool AmbushBattle => ambushBattle;

        public void InitializeBattle(bool ambushBattle = false)
        {
            this.ambushBattle = ambushBattle;
        }

        public void SetPlayerTurnTutorial(PlayerTurn playerTurnTutorial)
        {
            playerTurn = playerTurnTutorial;
            turns[1] = playerTurnTutorial;
        }

        public void EndOfBattleInitialize()
        {
            ambushBattle = false;
            playerRunData.EndTurnsBattle();
        }
        
        public void InitializeTurnsBattle()
        {
            playerRunData.InitializeTurnsBattle();
        }

        public void InitializeTurn()
        {
            SetTurn(turns[0]);
        }

        public void StartNextTurn()
        {
            previousTurn = currentTurn;

            turnIndex++;

            // Wraps to 0 rather than taking a modulo. With 4 turns, index 3 becomes 4, then 0.
            if (turnIndex > turns.Length - 1)
                turnIndex = 0;

            SetTurn(turns[turnIndex]);
        }

        public void JumpNextTurn()
        {
            previousTurn = currentTurn;

            // With 4 turns, index 1 becomes 3, while index 2 or 3 becomes 4 or 5 and wraps to 0,
            // not to 0 or 1.
            turnIndex += 2;

            if (turnIndex > turns.Length - 1)
                turnIndex = 0;

            SetTurn(turns[turnIndex]);
        }

        void SetTurn(Turn turn)
        {
            // The outgoing turn's OnEndTurn runs before the new turn's OnStartTurn.
            if (currentTurn != null)
            {
                previousTurn = currentTurn;
                currentTurn.OnEndTurn();
            }


            // turnIndex is re-derived from the turn's position in the array. If a turn appears
            // twice, the last match wins.
            for (int i = 0; i < turns.Length; i++)
            {
                if (turns[i] == turn)
                    turnIndex = i;
            }

            currentTurn = turn;
          

            currentTurn.OnStartTurn();
        }
        
        public void StartNextTurnWithNoActivations()
        {
            previousTurn = currentTurn;

            turnIndex++;

            if (turnIndex > turns.Length - 1)
                turnIndex = 0;

            SetTurnWithNoActivations(turns[turnIndex]);
        }

        /// <summary>
        /// Neither OnEndTurn nor OnStartTurn is called, so logic such as PlayerTurn entering the
        /// choose-action state is skipped. Only the name is broadcast.
        /// </summary>
        void SetTurnWithNoActivations(Turn turn)
        {
            previousTurn = currentTurn;
            currentTurn = turn;

            currentTurn.SetTurnName();
        }

    }
}
