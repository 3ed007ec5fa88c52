using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the defeat or final victory panel: the axis moves between the panel's
    /// active buttons and select presses the highlighted one.
    /// </summary>
    public class LoseFinalVictoryCanvasJoystickInput : ZoomableListJoystickInput
    {
        public void Initialize(PlayerLoseVictoryPanel playerLoseVictoryPanel, bool isVictory, bool isDemo, bool isCellariusUnlockedDemo)
        {
            InitializeList(GetButtonZoomableInstances(playerLoseVictoryPanel));
        }
    }
}
