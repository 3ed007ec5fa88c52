using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the sentinel reward: the axis moves between the offered sentinels and the
    /// panel's buttons, select takes the highlighted one, inspect reads it, holding cancel skips.
    /// </summary>
    public class CompanionRewardJoystickInput : PanelRewardJoystickInput
    {
        public void Initialize(CompanionRewardPanel companionRewardPanel)
        {
            isInspecting = false;
            InitializePanel(companionRewardPanel);
        }

        [Header("Inspect")]
        [SerializeField] private ShopRewardCompanionPreviewJoystickInput shopRewardCompanionPreviewJoystickInput;

        private bool isInspecting;
        private bool inspectingShowingCompanion;

        /// <summary>
        /// Inspect reads the highlighted sentinel card (its effects, or its die when the card shows the
        /// die); while open, that input has the frame, and closing it brings the card's highlight back.
        /// </summary>
        protected override bool DetailButtonInput()
        {
            ZoomableInstance zoomableInstance = GetCurrentZoomableInstance();

            if (isInspecting)
            {
                if (!shopRewardCompanionPreviewJoystickInput.DetailButtonInput(zoomableInstance, inspectingShowingCompanion, false))
                {
                    isInspecting = false;
                    CurrentZoomableInstanceOnMouseOverExit(true);
                }
                return true;
            }

            CompanionRewardInstance companionRewardInstance = zoomableInstance.GetComponentInChildren<CompanionRewardInstance>();
            if (inputManager.GetInspectButtonUp() && companionRewardInstance)
            {
                CurrentZoomableInstanceOnMouseOverExit(false);
                inspectingShowingCompanion = companionRewardInstance.ShowingCompanion;
                shopRewardCompanionPreviewJoystickInput.OnDetailButtonUp(zoomableInstance, inspectingShowingCompanion, false);
                isInspecting = true;
                return true;
            }

            return false;
        }
    }
}
