/*
 * Starts a draw turn by counting one more battle turn in the run data, running the base turn
 * start, then handing control to the player-turn start state.
 */
using Astrea.GameStates;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DrawTurn", menuName = "Data/Battle/Turns/Draw Turn")]
    public class DrawTurn : Turn
    {
        [Header("Player Run Data")]
        [SerializeField] private PlayerRunData playerRunData;

        public override void OnStartTurn()
        {
            playerRunData.IncreaseBattleTurn();

            base.OnStartTurn();

            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.StartPlayerTurnState);
        }

        public override void OnEndTurn()
        {

        }
    }
}
