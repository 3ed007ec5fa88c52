using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the end-of-run score panel: the button the panel shows at each step
    /// (level up or continue) is highlighted and select presses it.
    /// </summary>
    public class VictoryDefeatScorePanelJoystickInput : ZoomableListJoystickInput
    {
        public void Initialize(VictoryDefeatScorePanel victoryDefeatScorePanel)
        {
            InitializeList(new ZoomableInstance[] { GetZoomableInstance(victoryDefeatScorePanel.CurrentButton) });
        }
    }
}
