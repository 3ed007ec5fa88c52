/*
 * A shop item's reward button. It forwards a confirm to its ShopItemInstance only when this button
 * is selected, but it schedules a cost refresh on every confirm, so this item's price colour keeps
 * up with the current gold. Closing the shop only clears the outline.
 */
using UnityEngine;

namespace Astrea
{
    [RequireComponent(typeof(ZoomableInstance))]
    public class ShopItemRewardButton : RewardButton
    {
        [SerializeField] private ShopItemInstance shopItemInstance;

        public override void OnConfirmRewardButtonPressed()
        {
            // The outline is cleared on every confirm, whether or not this button is selected.
            SetOutlineBrightness(0f);

            if (selected)
            {
                shopItemInstance.ConfirmShopItemButtonPressed();
            }

            shopItemInstance.ConfirmShopItemButtonPressedUpdateCosts();
        }

        // Shop Scene
        public void OnCloseShopButtonPressed()
        {
            SetOutlineBrightness(0f);
        }
    }
}
