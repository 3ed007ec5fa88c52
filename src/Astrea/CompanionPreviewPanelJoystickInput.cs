using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the sentinel preview panel: the axis moves between its active buttons
    /// and select presses the highlighted one. Cancel goes back through the panel's back button
    /// unless the screen disabled it.
    /// </summary>
    public class CompanionPreviewPanelJoystickInput : ZoomableListJoystickInput
    {
        private CompanionPreviewPanel companionPreviewPanel;
        private bool disableBackButton;

        public void Initialize(CompanionPreviewPanel companionPreviewPanel, bool isPreviewCompanion, bool disableBackButton)
        {
            this.companionPreviewPanel = companionPreviewPanel;
            this.disableBackButton = disableBackButton;

            InitializeList(GetButtonZoomableInstances(companionPreviewPanel));
        }

        /// <summary>
        /// The back button is the last button of the panel.
        /// </summary>
        protected override void CancelButtonInput()
        {
            if (disableBackButton || zoomableInstanceList.Count == 0) return;

            ZoomableInstance backButton = zoomableInstanceList[zoomableInstanceList.Count - 1];
            Disable();
            ClickButton(backButton);
        }
    }
}
