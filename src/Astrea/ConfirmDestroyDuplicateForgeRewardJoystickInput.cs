using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the confirm popup of the destroy, duplicate and forge rewards: the axis
    /// moves between its buttons, select presses the highlighted one and cancel cancels.
    /// </summary>
    public class ConfirmDestroyDuplicateForgeRewardJoystickInput : ZoomableListJoystickInput
    {
        private ConfirmDestroyDuplicateForgeCanvas confirmDestroyDuplicateForgeCanvas;

        public void Initialize(ConfirmDestroyDuplicateForgeCanvas confirmDestroyDuplicateForgeCanvas)
        {
            this.confirmDestroyDuplicateForgeCanvas = confirmDestroyDuplicateForgeCanvas;

            InitializeList(GetButtonZoomableInstances(confirmDestroyDuplicateForgeCanvas));
        }

        protected override void CancelButtonInput()
        {
            Disable();
            confirmDestroyDuplicateForgeCanvas.CancelButton();
        }
    }
}
