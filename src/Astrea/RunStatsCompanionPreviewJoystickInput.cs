/*
 * Drives the companion preview opened from the run stats screen. Initialize wraps the previewed
 * companion's ZoomableInstance as the only focusable element and enables Update, which maps the
 * play, shoulder and inspect buttons onto the canvas and onto the shop companion preview input.
 * While isInspecting is set, every frame goes to shopRewardCompanionPreviewJoystickInput until its
 * DetailButtonInput reports nothing handled. Disable closes any inspect, returns the run stats
 * selection to the sentinel item that opened the preview, and hides the preview.
 */
using DG.Tweening;
using DG.Tweening.Core;
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
    public class RunstatsCompanionPreviewJoystickInput : BaseJoystickInput
    {
        [Header("References")]
        [SerializeField] private ShopRewardCompanionPreviewJoystickInput shopRewardCompanionPreviewJoystickInput;

        [SerializeField]
        private VoidEvent OnHideCompanionPreview;
        [SerializeField]
        private VoidEvent OnResetClick;
        [SerializeField]
        private BoolEvent OnToggleRunStatsCompanionPreviewInstanceJoystickGlyphs;

        private RunStatsCompanionPreviewCanvas runStatsCompanionPreviewCanvas;

        /// <summary>
        /// Holds one element once Initialize has run; GetCurrentZoomableInstance and every handler
        /// use that first entry, so Initialize must come before Update.
        /// </summary>
        private ZoomableInstance[] zoomableInstances;

        /// <summary>
        /// True from an inspect button release until the shop input stops handling detail input or
        /// Disable runs.
        /// </summary>
        private bool isInspecting;

        protected override ZoomableInstance GetCurrentZoomableInstance()
        {
            return zoomableInstances.First();
        }

        /// <summary>
        /// Glyphs are shown and hover is applied before enabled is set, so the first Update already
        /// finds the element focused.
        /// </summary>
        public void Initialize(RunStatsCompanionPreviewCanvas runStatsCompanionPreviewCanvas)
        {
            this.runStatsCompanionPreviewCanvas = runStatsCompanionPreviewCanvas;

            zoomableInstances = new ZoomableInstance[]
            {
                this.runStatsCompanionPreviewCanvas.CompanionReward.GetComponent<ZoomableInstance>()
            };

            OnToggleRunStatsCompanionPreviewInstanceJoystickGlyphs.Raise(true);

            CurrentZoomableInstanceOnMouseOverExit(true);

            inputManager.MoveToNextZoomableInstance(zoomableInstances.First());

            enabled = true;
        }

        private void Update()
        {
            // Only pause is checked here; unlike the reward inputs, an idle joystick does not
            // block this screen.
            if (inputManager.IsPaused)
                return;

            // While inspecting, the shop input consumes all input. When it stops reporting
            // handled, the hover and glyphs come back and the frame ends there.
            if(isInspecting)
            {
                if(shopRewardCompanionPreviewJoystickInput.DetailButtonInput(zoomableInstances.First(), runStatsCompanionPreviewCanvas.CompanionReward.ShowingCompanion, true))
                    return;
                else
                {
                    isInspecting = false;
                    CurrentZoomableInstanceOnMouseOverExit(true);
                    OnToggleRunStatsCompanionPreviewInstanceJoystickGlyphs.Raise(true);
                    return;
                }
            }
            if (inputManager.GetPlayButtonUp())
            {
                runStatsCompanionPreviewCanvas.SwitchBetweenDiceCompanionButton.PressButton();
                return;
            }
            else if (inputManager.GetLeftShoulderButtonUp())
            {
                // Paging changes the companion shown on the canvas, but the wrapped
                // ZoomableInstance stays the same object, so the input manager is just told to
                // move to it again.
                runStatsCompanionPreviewCanvas.OnPreviousButtonFakeClick();
                inputManager.MoveToNextZoomableInstance(zoomableInstances[0]);
                return;
            }
            else if (inputManager.GetRightShoulderButtonUp())
            {
                runStatsCompanionPreviewCanvas.OnNextButtonFakeClick();
                inputManager.MoveToNextZoomableInstance(zoomableInstances[0]);
                return;
            }
            else if (inputManager.GetInspectButtonUp())
            {
                // Hover is dropped and glyphs are hidden while the shop input shows the detail
                // view; the isInspecting branch above restores both.
                CurrentZoomableInstanceOnMouseOverExit(false);
                shopRewardCompanionPreviewJoystickInput.OnDetailButtonUp(zoomableInstances[0], runStatsCompanionPreviewCanvas.CompanionReward.ShowingCompanion, true);
                isInspecting = true;
                OnToggleRunStatsCompanionPreviewInstanceJoystickGlyphs.Raise(false);
                return;
            }

            // Cancel is reached only when no other button acted this frame.
            if (inputManager.GetCancelButtonUp())
            {
                Disable();
            }
        }
        public void Disable()
        {
            if (isInspecting)
            {
                // An open inspect is closed through the shop input, which is passed the
                // CompanionRewardInstance on the element and the UnitEffectsJoystickInput on that
                // instance's CompanionInitializer.
                CompanionRewardInstance companionRewardInstance = zoomableInstances[0].GetComponent<CompanionRewardInstance>();
                UnitEffectsJoystickInput unitEffectsJoystickInput = companionRewardInstance.CompanionInitializer.GetComponent<UnitEffectsJoystickInput>();
                shopRewardCompanionPreviewJoystickInput.DisableInspect(runStatsCompanionPreviewCanvas.CompanionReward.ShowingCompanion, true, companionRewardInstance, unitEffectsJoystickInput);
                isInspecting = false;
            }

            OnResetClick.Raise();

            // Puts the run stats line and element indices back on the sentinel that opened this
            // preview and hovers it, before the hide event and before this input turns off.
            SentinelItem sentinelItem = runStatsCompanionPreviewCanvas.CurrentSentinelItem;
            inputManager.SetSelectedElementIndex(sentinelItem.LineIndex, sentinelItem.ElementIndex);
            sentinelItem.OnMouseOver();

            OnHideCompanionPreview.Raise();

            enabled = false;
        }
    }
}
