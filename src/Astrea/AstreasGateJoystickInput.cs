using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of Astrea's gate: the button the gate shows (open gate or continue) is
    /// highlighted and select presses it.
    /// </summary>
    public class AstreasGateJoystickInput : ZoomableListJoystickInput
    {
        public void Initialize(AstreasGate astreasGate)
        {
            InitializeList(new ZoomableInstance[] { GetZoomableInstance(astreasGate.CurrentButton) });
        }
    }
}
