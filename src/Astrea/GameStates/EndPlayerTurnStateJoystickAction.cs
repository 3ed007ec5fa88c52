/*
 * Joystick action for the end-player-turn state: it does nothing per frame, and on leaving it
 * resets the input manager's previous indexes before the base end logic.
 */
using UnityEngine;


namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "EndPlayerTurnStateJoystickAction", menuName = "Data/Battle/Actions/EndPlayerTurnStateJoystickAction")]
    public class EndPlayerTurnStateJoystickAction : Action
    {
        public override void Execute(float d)
        {
        }

        public override void OnEndState()
        {
            inputManager.ResetPreviousIndexes();
            base.OnEndState();
        }
    }
}
