using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of a map event: the axis moves between the shown event buttons and select
    /// presses the highlighted one.
    /// </summary>
    public class EventJoystickInput : ZoomableListJoystickInput
    {
        public void Initialize(EventsPanel eventsPanel)
        {
            InitializeList(eventsPanel.GetComponentsInChildren<EventButton>().Select(eventButton => GetZoomableInstance(eventButton.gameObject)));
        }
    }
}
