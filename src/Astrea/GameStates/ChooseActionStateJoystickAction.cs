using UnityEngine;

namespace Astrea.GameStates
{
    /// <summary>
    /// Gamepad input for the player's action step: the inspect-only step's navigation, with the
    /// end turn button in the dice and rune rows, and the die or rune under the cursor picked up
    /// on select (its target or dice are then chosen in the state its action enters).
    /// </summary>
    [CreateAssetMenu(fileName = "ChooseActionStateJoystickAction", menuName = "Data/Battle/Actions/ChooseActionStateJoystick Action")]
    public class ChooseActionStateJoystickAction : ChooseActionStateInspectOnlyJoystickAction
    {
        protected override bool EndTurnInRows => true;

        protected override void ActionInstanceSelected(ActionInstance actionInstance)
        {
            actionInstance.JoystickActionSelected();
        }
    }
}
