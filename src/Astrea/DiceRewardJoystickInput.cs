namespace Astrea
{
    /// <summary>
    /// Gamepad control of the dice reward: the axis moves between the offered dice and the panel's
    /// buttons, select takes the highlighted die, inspect reads its faces, holding cancel skips.
    /// </summary>
    public class DiceRewardJoystickInput : PanelRewardJoystickInput
    {
        public void Initialize(DiceRewardPanel diceRewardPanel)
        {
            InitializePanel(diceRewardPanel);
        }
    }
}
