using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Inspecting a dice card of a shop, a reward or the run statistics with the gamepad: the
    /// card's faces are handed to the dice preview input until cancel or inspect closes it. The
    /// screen that owns the card calls DetailButtonInput every frame while it inspects.
    /// </summary>
    public class ShopRewardDicePreviewJoystickInput : BaseJoystickInput
    {
        [ShowNonSerializedField] private bool dicePreviewOn;

        private ZoomableInstance inspectedZoomableInstance;

        public bool DicePreviewOn => dicePreviewOn;

        protected override ZoomableInstance GetCurrentZoomableInstance()
        {
            return inspectedZoomableInstance;
        }

        /// <summary>
        /// The card loses its own highlight while its faces are read.
        /// </summary>
        public void Inspect(ZoomableInstance zoomableInstance)
        {
            DicePreview dicePreview = zoomableInstance.GetComponentInChildren<DicePreview>();
            if (dicePreview == null)
            {
                dicePreview = zoomableInstance.GetComponentInParent<DicePreview>();
            }
            if (dicePreview == null) return;

            inspectedZoomableInstance = zoomableInstance;
            CurrentZoomableInstanceOnMouseOverExit(false);

            inputManager.InitializeDicePreviewJoystickInput(false, dicePreview, true);
            dicePreviewOn = true;
        }

        /// <summary>
        /// Returns true while the card stays inspected and the frame's input belongs to it. Cancel
        /// or inspect again ends it (false).
        /// </summary>
        public bool DetailButtonInput(ZoomableInstance zoomableInstance)
        {
            if (!dicePreviewOn)
                return false;

            if (inputManager.GetCancelButtonUp() || inputManager.GetInspectButtonUp())
            {
                Disable();
                return false;
            }

            return true;
        }

        public void Disable()
        {
            inputManager.DisableDicePreviewJoystickInput(false);
            dicePreviewOn = false;
            inspectedZoomableInstance = null;
        }
    }
}
