using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the victory panel: its one active button (collect rewards or continue)
    /// is highlighted and select presses it.
    /// </summary>
    public class BattleVictoryJoystickInput : ZoomableListJoystickInput
    {
        public void Initialize(BattleVictoryPanel battleVictoryPanel, bool hasReward)
        {
            InitializeList(new ZoomableInstance[] { GetZoomableInstance(battleVictoryPanel.CurrentButton) });
        }
    }
}
