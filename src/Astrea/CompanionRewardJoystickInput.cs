namespace Astrea
{
    /// <summary>
    /// Gamepad control of the sentinel reward: the axis moves between the offered sentinels and the
    /// panel's buttons, select takes the highlighted one, inspect reads it, holding cancel skips.
    /// </summary>
    public class CompanionRewardJoystickInput : PanelRewardJoystickInput
    {
        public void Initialize(CompanionRewardPanel companionRewardPanel)
        {
            InitializePanel(companionRewardPanel);
        }
    }
}
