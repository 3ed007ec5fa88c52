/*
 * A turn whose start only switches the game state manager to its end-of-all-turns state, without
 * calling the base turn start.
 */
using Astrea.GameStates;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EndOfAllTurns", menuName = "Data/Battle/Turns/End Of All Turn")]

    public class EndOfAllTurn : Turn
    {
        public override void OnStartTurn()
        {
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.EndOfAllTurnState);
        }
    }
}
