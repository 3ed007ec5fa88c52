using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the corrupted chest's choices: the axis moves between its event buttons
    /// and select presses the highlighted one.
    /// </summary>
    public class CorruptedChestBattleHandlerJoystickInput : ZoomableListJoystickInput
    {
        public void Initialize(CorruptedChestBattleHandler corruptedChestBattleHandler)
        {
            InitializeList(corruptedChestBattleHandler.GetComponentsInChildren<EventButton>().Select(eventButton => GetZoomableInstance(eventButton.gameObject)));
        }
    }
}
