using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the Bottled Aurora choice (reroll the hand or cancel). Play hides the
    /// panel to look at the board and shows it again; while hidden only play is read.
    /// </summary>
    public class BottledAuroraOmenJoystickInput : ZoomableListJoystickInput
    {
        private BottledAuroraOmenCanvas bottledAuroraOmenCanvas;
        private bool hidden;

        public void Initialize(BottledAuroraOmenCanvas bottledAuroraOmenCanvas)
        {
            this.bottledAuroraOmenCanvas = bottledAuroraOmenCanvas;
            hidden = false;

            InitializeList(bottledAuroraOmenCanvas.BottledAuroraOmenZoomableInstances);
        }

        protected override void Update()
        {
            if (inputManager.IsPauseOrIsJoystickNotBeingUsed())
                return;

            if (inputManager.GetPlayButtonUp())
            {
                hidden = !hidden;
                if (hidden)
                {
                    CurrentZoomableInstanceOnMouseOverExit(false);
                    bottledAuroraOmenCanvas.HideButtonPressed();
                }
                else
                {
                    bottledAuroraOmenCanvas.UnhideButtonPressed();
                    CurrentZoomableInstanceOnMouseOverExit(true);
                }
                return;
            }

            if (hidden)
                return;

            base.Update();
        }
    }
}
