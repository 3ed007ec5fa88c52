using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Reward and shop driver that takes its items from the panel: the reward cards and the active
    /// buttons below it, in hierarchy order. The axis moves to the nearest item in that direction,
    /// and up from the top row enters the upper HUD. Select takes a card's reward or presses a
    /// button; the skip item is the one carrying the panel's skip button. Inspect reads the
    /// highlighted sentinel or die card.
    /// </summary>
    public abstract class PanelRewardJoystickInput : RewardJoystickInput
    {
        protected Component panel;

        [Header("Inspect")]
        [SerializeField] private ShopRewardDicePreviewJoystickInput shopRewardDicePreviewJoystickInput;
        [SerializeField] private ShopRewardCompanionPreviewJoystickInput shopRewardCompanionPreviewJoystickInput;

        private bool isInspecting;
        private bool inspectingCompanion;
        private bool inspectingShowingCompanion;

        protected void InitializePanel(Component panel)
        {
            this.panel = panel;
            isInspecting = false;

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

        /// <summary>
        /// Inspect reads the highlighted sentinel card (its effects, or its die when the card shows
        /// the die) or opens a dice card's faces; while open, that input has the frame, and closing
        /// it brings the card's highlight back.
        /// </summary>
        protected override bool DetailButtonInput()
        {
            ZoomableInstance zoomableInstance = GetCurrentZoomableInstance();

            if (isInspecting)
            {
                bool stillOpen = inspectingCompanion
                    ? shopRewardCompanionPreviewJoystickInput.DetailButtonInput(zoomableInstance, inspectingShowingCompanion, false)
                    : shopRewardDicePreviewJoystickInput.DetailButtonInput(zoomableInstance);
                if (!stillOpen)
                {
                    isInspecting = false;
                    CurrentZoomableInstanceOnMouseOverExit(true);
                }
                return true;
            }

            if (!inputManager.GetInspectButtonUp()) return false;

            CompanionRewardInstance companionRewardInstance = zoomableInstance.GetComponentInChildren<CompanionRewardInstance>();
            if (companionRewardInstance)
            {
                CurrentZoomableInstanceOnMouseOverExit(false);
                inspectingCompanion = true;
                inspectingShowingCompanion = companionRewardInstance.ShowingCompanion;
                shopRewardCompanionPreviewJoystickInput.OnDetailButtonUp(zoomableInstance, inspectingShowingCompanion, false);
                isInspecting = true;
                return true;
            }

            if (zoomableInstance.GetComponentInChildren<DicePreview>() != null)
            {
                inspectingCompanion = false;
                shopRewardDicePreviewJoystickInput.Inspect(zoomableInstance);
                isInspecting = shopRewardDicePreviewJoystickInput.DicePreviewOn;
                return true;
            }

            return false;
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
                rewardButton.OnPointerDown(null);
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
