using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of Meissa's choice (help her or leave): the axis moves between the event
    /// buttons and select presses the highlighted one.
    /// </summary>
    public class MeissaBattleHandlerJoystickInput : ZoomableListJoystickInput
    {
        public void Initialize(MeissaBattleHandler meissaBattleHandler)
        {
            InitializeList(meissaBattleHandler.EventButtons.Select(eventButton => GetZoomableInstance(eventButton.gameObject)));
        }
    }
}
