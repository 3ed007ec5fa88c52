using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Shop driver: the items, the shuffle and the leave button of the shop panel. Buying keeps the
    /// shop's input on; the leave button is the skip target of cancel and turns it off.
    /// </summary>
    public abstract class ShopJoystickInput : PanelRewardJoystickInput
    {
        protected ShopPanel shopPanel;

        protected void InitializeShop(ShopPanel shopPanel)
        {
            this.shopPanel = shopPanel;

            InitializePanel(shopPanel);
        }

        /// <summary>
        /// Called when the shop gets the input back from a panel it opened.
        /// </summary>
        public void EnableShopJoystickInput()
        {
            if (zoomableInstances.Count == 0) return;

            DefaultInitialize();
        }

        protected override bool IsShuffleButtonActive()
        {
            return shopPanel.ShuffleShopItemInstance && shopPanel.ShuffleShopItemInstance.IsShopItemInstanceActive;
        }

        /// <summary>
        /// A panel opened over the shop (a reward's dice pool) has the input until it closes.
        /// </summary>
        protected override bool DetailButtonInput()
        {
            return inputManager.OpenedUICloseItAction != null || base.DetailButtonInput();
        }

        protected override int GetSkipOrLeaveButtonIndex()
        {
            return zoomableInstances.IndexOf(shopPanel.LeaveButtonZoomableInstance);
        }

        protected override void ConfirmButtonInput()
        {
            ZoomableInstance zoomableInstance = GetCurrentZoomableInstance();

            if (zoomableInstance == shopPanel.LeaveButtonZoomableInstance)
            {
                NonRewardButtonsConfirmButtonPressed();
                return;
            }

            RewardButton rewardButton = zoomableInstance.GetComponentInChildren<RewardButton>();
            if (rewardButton)
            {
                // Select is the card's press and Buy; a sold card takes no press, nor a second Buy,
                // and a card above the gold only its press (the shopkeeper shows it no Buy).
                ShopItemInstance shopItemInstance = rewardButton.GetComponent<ShopItemInstance>();
                if (shopItemInstance && !shopItemInstance.IsShopItemInstanceActive) return;
                rewardButton.OnPointerDown(null);
                if (shopItemInstance && shopItemInstance.GetCost() > ReferenceSingleton<AssetsReference>.Instance.PlayerData.CurrentGold) return;
                rewardButton.OnConfirmRewardButtonPressed();
            }
            else if (zoomableInstance.GetComponent<Button>() != null)
            {
                NonRewardButtonsConfirmButtonPressed(true);
            }
        }
    }
}
