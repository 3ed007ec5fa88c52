using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the try again and main menu buttons at the end of a run.
    /// </summary>
    public class TryAgainMainMenuButtonsHolderJoystickInput : ZoomableListJoystickInput
    {
        public void Initialize(TryAgainMainMenuButtonsHolder tryAgainMainMenuButtonsHolder)
        {
            InitializeList(tryAgainMainMenuButtonsHolder.GetAllZoomableInstances());
        }
    }
}
