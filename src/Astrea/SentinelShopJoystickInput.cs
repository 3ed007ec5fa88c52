using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the sentinel shop: the axis moves between the sentinels for sale, the
    /// shuffle and the leave button; select buys or presses, inspect reads a sentinel, play switches
    /// the cards between sentinels and their dice, holding cancel leaves.
    /// </summary>
    public class SentinelShopJoystickInput : ShopJoystickInput
    {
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

        private SentinelShopPanel sentinelShopPanel;

        public void Initialize(SentinelShopPanel sentinelShopPanel)
        {
            this.sentinelShopPanel = sentinelShopPanel;
            isInspecting = false;
            InitializeShop(sentinelShopPanel);
        }

        protected override void PlayButtonInput()
        {
            sentinelShopPanel.SwitchBetweenDiceCompanionButton.PressButton();
        }
    }
}
