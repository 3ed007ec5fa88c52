/*
 * Turn asset for the player side. After the base turn-start event and the name broadcast, it puts
 * the game state manager into the choose-action state.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PlayerTurn", menuName = "Data/Battle/Turns/Player Turn")]
    public class PlayerTurn : Turn
    {
        public override void OnStartTurn()
        {
            base.OnStartTurn();

            GameStateManager gameStateManager = GameStateManager.Instance;

            gameStateManager.SetChooseActionState();
        }
        public override void OnEndTurn()
        {
            
        }

    }
}
