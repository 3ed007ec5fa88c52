using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Reward and shop driver that takes its items from the panel: the reward cards and the active
    /// buttons below it, in hierarchy order. The axis moves to the nearest item in that direction,
    /// and up from the top row enters the upper HUD. Select takes a card's reward or presses a
    /// button; the skip item is the one carrying the panel's skip button.
    /// </summary>
    public abstract class PanelRewardJoystickInput : RewardJoystickInput
    {
        protected Component panel;

        protected void InitializePanel(Component panel)
        {
            this.panel = panel;

            zoomableInstances.Clear();
            foreach (ZoomableInstance zoomableInstance in panel.GetComponentsInChildren<ZoomableInstance>())
            {
                if (zoomableInstance is RewardZoomableInstance || zoomableInstance.GetComponent<Button>() != null)
                {
                    zoomableInstances.Add(zoomableInstance);
                }
            }

            currentIndex = 0;
            skipButtonJoystickKeyboardGlyph = panel.GetComponentInChildren<SkipButtonJoystickKeyboardGlyph>();
            if (skipButtonJoystickKeyboardGlyph)
            {
                skipButtonJoystickKeyboardGlyph.Reset();
            }

            // Nothing to choose leaves the screen to the mouse path.
            if (zoomableInstances.Count == 0) return;

            DefaultInitialize();
        }

        protected override bool IsShuffleButtonActive()
        {
            return false;
        }

        protected override int GetSkipOrLeaveButtonIndex()
        {
            return zoomableInstances.FindIndex(zoomableInstance => zoomableInstance.GetComponentInChildren<SkipRewardButton>() != null);
        }

        protected override void ConfirmButtonInput()
        {
            ZoomableInstance zoomableInstance = GetCurrentZoomableInstance();
            RewardButton rewardButton = zoomableInstance.GetComponentInChildren<RewardButton>();

            if (rewardButton)
            {
                DisableShopRewardJoystickInput();
                rewardButton.OnConfirmRewardButtonPressed();
            }
            else if (zoomableInstance.GetComponent<Button>() != null)
            {
                NonRewardButtonsConfirmButtonPressed();
            }
        }

        /// <summary>
        /// Returns true only when the focus went up to the HUD, which highlights its own item.
        /// </summary>
        protected override bool AxisInput()
        {
            Vector2 direction = GetAxisDirection();

            int newIndex = GetNearestIndexInDirection(zoomableInstances, currentIndex, direction);
            if (newIndex == currentIndex && direction == Vector2.up)
            {
                inputManager.UpperHUDJoystickInput.EnterUpperHUD();
                if (inputManager.UpperHUDJoystickInput.GetCurrentZoomableInstanceUpperHUD())
                    return true;
            }

            currentIndex = newIndex;
            return false;
        }
    }
}
