/*
 * Turn asset for the enemy side. After the base turn-start event and the name broadcast, it hands
 * control to the game state manager's corrupt player state.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EnemyTurn", menuName = "Data/Battle/Turns/Enemy Turn")]
    public class EnemyTurn : Turn
    {
        public override void OnStartTurn()
        {
            base.OnStartTurn();

            GameStateManager gameStateManager = GameStateManager.Instance;

            gameStateManager.SetState(gameStateManager.CorruptPlayerState, false, false);
        }
        public override void OnEndTurn()
        {

        }
    }
}
