using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the blessing reward: the axis moves between the offered blessings and
    /// the panel's buttons, select takes the highlighted blessing, holding cancel skips.
    /// </summary>
    public class BlessingRewardJoystickInput : PanelRewardJoystickInput
    {
        public void Initialize(OmenRewardPanel omenRewardPanel)
        {
            InitializePanel(omenRewardPanel);
        }
    }
}
