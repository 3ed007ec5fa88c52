using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the shrine's prayer choices: the axis moves between the event buttons
    /// and select presses the highlighted one.
    /// </summary>
    public class ShrineJoystickInput : ZoomableListJoystickInput
    {
        public void Initialize(ShrineProp shrineProp)
        {
            InitializeList(shrineProp.EventButtons.Select(eventButton => GetZoomableInstance(eventButton.gameObject)));
        }
    }
}
