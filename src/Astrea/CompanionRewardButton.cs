/*
 * Adds companion handling to a RewardButton, either as a plain reward or as a shop item. In shop
 * mode, presses are ignored once the sentinel is picked or already at max level. Confirming a
 * selected button either upgrades, buys or chooses the companion, then clears the outline. In a
 * shop, costs are refreshed after every confirm. The skip, shuffle and close handlers only clear
 * the outline.
 */
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Astrea
{
    public class CompanionRewardButton : RewardButton
    {
        [SerializeField] private CompanionRewardInstance companionRewardInstance;
        
        [Header("Companion Reward")]
        [SerializeField] private bool shop;
        [SerializeField, ShowIf(nameof(shop))] private ShopItemInstance shopItemInstance;
        [SerializeField, ShowIf(nameof(shop))] private bool companionUpgrade;

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (shop)
            {
                // These checks apply only in shop mode; a plain reward button always passes the
                // press to the base class.
                if (companionRewardInstance.SentinelPicked
                    || companionRewardInstance.SentinelOnMaxLevel)
                {
                    return;
                }
            }
            
            base.OnPointerDown(eventData);
        }

        public override void OnConfirmRewardButtonPressed()
        {
            // selected comes from RewardButton; an unselected button changes nothing except the
            // shop cost refresh below.
            if (selected)
            {
                if (shop)
                {
                    if (companionUpgrade)
                    {
                        // An upgrade confirms the shop item at once, while a purchase confirms it
                        // only in the callback given to CompanionBought.
                        shopItemInstance.ConfirmShopItemButtonPressed();
                        companionRewardInstance.UpgradeCompanion();
                        SetOutlineBrightness(0);
                    }
                    else
                    {
                        companionRewardInstance.CompanionBought(() =>
                        {
                            shopItemInstance.ConfirmShopItemButtonPressed();
                        });
                        SetOutlineBrightness(0);
                    }
                }
                else
                {
                    companionRewardInstance.CompanionRewardChosen();
                    SetOutlineBrightness(0);
                }
            }

            // Runs whether or not the button was selected, so a shop refreshes its costs on every
            // confirm.
            if (shop)
            {
                shopItemInstance.ConfirmShopItemButtonPressedUpdateCosts();
            }
        }

        public void OnSkipRewardButtonPressed()
        {
            SetOutlineBrightness(0);
        }

        public void OnShuffleRewardButtonPressed()
        {
            SetOutlineBrightness(0);
        }

        public void OnCloseShopButtonPressed()
        {
            SetOutlineBrightness(0);
        }

        public void OnConfirmCompanionPreviewButtonPressed()
        {
            shopItemInstance.ConfirmShopItemButtonPressedUpdateCosts();
        }
    }
}
