using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the unlockables panel: its active buttons (continue) are highlighted and
    /// select presses the highlighted one.
    /// </summary>
    public class UnlockablesPanelJoystickInput : ZoomableListJoystickInput
    {
        public void Initialize(UnlockablesPanel unlockablesPanel)
        {
            InitializeList(GetButtonZoomableInstances(unlockablesPanel));
        }
    }
}
