using System.Collections.Generic;
using System.Linq;
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the heart preview: the axis moves between the runes to read them and
    /// cancel closes the panel.
    /// </summary>
    public class HeartPreviewPanelJoystickInput : ZoomableListJoystickInput
    {
        public void Initialize(List<RuneInstance> runeInstances)
        {
            InitializeList(runeInstances.Where(runeInstance => runeInstance != null).Cast<ZoomableInstance>());
        }

        /// <summary>
        /// The runes are only read here, so select does nothing.
        /// </summary>
        protected override void SelectButtonInput() { }

        /// <summary>
        /// The panel registered itself as the opened UI, and closing it goes through that.
        /// </summary>
        protected override void CancelButtonInput()
        {
            Disable();
            inputManager.CheckOpenedUICloseIt();
        }
    }
}
