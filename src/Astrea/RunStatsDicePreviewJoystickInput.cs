/*
 * Drives the dice preview opened from the run stats screen by handing work to
 * shopRewardDicePreviewJoystickInput. Initialize starts an inspect on the previewed die. Update
 * keeps the preview open only while that input's DetailButtonInput reports handled input. Shoulder
 * buttons page to the previous or next die and restart the inspect on the new preview object.
 * Disable closes the inspect if it is still on and returns the run stats selection to the dice
 * item that opened the preview.
 */
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    public class RunstatsDicePreviewJoystickInput : BaseJoystickInput
    {
        [Header("References")]
        [SerializeField]
        private ShopRewardDicePreviewJoystickInput shopRewardDicePreviewJoystickInput;

        [SerializeField]
        private VoidEvent OnHideDicePreview;
        [SerializeField]
        private VoidEvent OnResetClick;
        [SerializeField]
        private BoolEvent OnToggleRunStatsDicePreviewInstanceJoystickGlyphs;

        private RunStatsDicePreviewCanvas runStatsDicePreviewCanvas;

        private ZoomableInstance zoomableInstance;

        protected override ZoomableInstance GetCurrentZoomableInstance()
        {
            return zoomableInstance;
        }
        public void Initialize(RunStatsDicePreviewCanvas runStatsDicePreviewCanvas)
        {
            this.runStatsDicePreviewCanvas = runStatsDicePreviewCanvas;

            zoomableInstance = this.runStatsDicePreviewCanvas.GetDicePreview().GetComponent<ZoomableInstance>();

            // The inspect starts right away, so the first Update already finds detail input
            // running.
            shopRewardDicePreviewJoystickInput.Inspect(zoomableInstance);

            CurrentZoomableInstanceOnMouseOverExit(true);

            OnToggleRunStatsDicePreviewInstanceJoystickGlyphs.Raise(true);

            enabled = true;
        }

        private void Update()
        {
            if (inputManager.IsPaused)
                return;

            if (inputManager.GetLeftShoulderButtonUp())
            {
                runStatsDicePreviewCanvas.OnPreviousButtonFakeClick();
                // The reference is fetched again after paging, and the old inspect is closed
                // before Inspect starts on the new object.
                zoomableInstance = runStatsDicePreviewCanvas.GetDicePreview().GetComponent<ZoomableInstance>();
                inputManager.DisableDicePreviewJoystickInput(false);

                shopRewardDicePreviewJoystickInput.Inspect(zoomableInstance);
            }
            else if (inputManager.GetRightShoulderButtonUp())
            {
                runStatsDicePreviewCanvas.OnNextButtonFakeClick();
                zoomableInstance = runStatsDicePreviewCanvas.GetDicePreview().GetComponent<ZoomableInstance>();
                inputManager.DisableDicePreviewJoystickInput(false);

                shopRewardDicePreviewJoystickInput.Inspect(zoomableInstance);
            }

            // Runs every frame, including right after paging; on the first frame it returns false,
            // the whole preview closes.
            if (shopRewardDicePreviewJoystickInput.DetailButtonInput(zoomableInstance))
                return;

            Disable();
        }
        public void Disable()
        {
            // Closes the inspect only if the shop input still reports the preview on.
            if (shopRewardDicePreviewJoystickInput.DicePreviewOn)
            {
                shopRewardDicePreviewJoystickInput.Disable();
            }

            OnResetClick.Raise();

            // Hands the run stats cursor back to the die that opened the preview and hovers it
            // before the hide event.
            DiceItem diceItem = runStatsDicePreviewCanvas.CurrentDiceItem;
            inputManager.SetSelectedElementIndex(diceItem.LineIndex, diceItem.ElementIndex);
            diceItem.OnMouseOver();

            OnHideDicePreview.Raise();

            enabled = false;
        }
    }
}
