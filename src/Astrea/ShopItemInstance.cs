/*
 * Displays one shop item and handles its purchase. Initialize binds the item, clears the bought
 * flag and refreshes the price label, which turns red when the player's gold is below the cost.
 * When the instance grants rewards, the destroy, duplicate and forge dice rewards are started with
 * a callback that charges the gold. Other rewards charge first and then grant, and instances that
 * grant no reward only charge. One-use instances hide their listed objects after a purchase, and a
 * cost refresh can be scheduled one frame later.
 */
using GalreNia.Events;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;

namespace Astrea
{
    public class ShopItemInstance : MonoBehaviour
    {
        [Header("Reward")]
        [SerializeField] private bool getReward;

        [Header("One Use Only")]
        [SerializeField] private bool oneUseOnly;
        [SerializeField] private GameObject[] gameObjectsToHideWhenBought;

        [Header("Player Data")]
        [SerializeField] private PlayerData playerData;

        [Header("Components")]
        [SerializeField] private TextMeshProUGUI shopItemCostText;
        [SerializeField] private GameObject priceTagGameObject;
        [SerializeField] private bool fixedShopItem;
        /// <summary>
        /// Shown only for fixed items; its layout is rebuilt on Initialize.
        /// </summary>
        [SerializeField, ShowIf("fixedShopItem")] private RectTransform iconAndTextRectTransform;

        protected ShopItem shopItem;

        /// <summary>
        /// Cleared in Initialize and set whenever gold is charged.
        /// </summary>
        protected bool wasBought;

        /// <summary>
        /// The instance counts as active when its price tag is active in the hierarchy.
        /// </summary>
        public bool IsShopItemInstanceActive => priceTagGameObject.activeInHierarchy;
        public bool WasBought => wasBought;

        public void Initialize(ShopItem shopItem)
        {
            wasBought = false;
            this.shopItem = shopItem;
            SetShopItemCostText();

            if (fixedShopItem)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(iconAndTextRectTransform);
            }

            if (oneUseOnly)
            {
                // Shows the objects again in case an earlier purchase on this instance hid them.
                ToggleGameObjectToHideWhenBought(true);
            }
        }

        public void SetShopItemCostText()
        {
            var cost = GetCost();
            shopItemCostText.SetText(cost.ToString());

            // Equal gold counts as affordable: 30 gold against a cost of 30 shows white, while 29
            // gold shows the red colour.
            if(playerData.CurrentGold >= cost)
            {
                shopItemCostText.color = Color.white;
            }
            else
            {
                shopItemCostText.color = new Color(1f, 11f / 255f, 0f);
            }

            // Rebuilds the label layout at once, so its size matches the new number.
            LayoutRebuilder.ForceRebuildLayoutImmediate(shopItemCostText.rectTransform);
        }

        public virtual int GetCost()
        {
            // Both the label and the charge go through this virtual method, so an override changes
            // both.
            return shopItem.GetCost();
        }

        public virtual void ToggleGameObjectToHideWhenBought(bool value)
        {
            for (int i = 0; i < gameObjectsToHideWhenBought.Length; i++)
            {
                gameObjectsToHideWhenBought[i].SetActive(value);
            }
        }

        public void ConfirmShopItemButtonPressed()
        {
            if (getReward)
            {
                // For these three rewards, gold is charged and the objects are hidden only inside
                // the callback passed to the reward, not at the moment of confirming.
                if(shopItem.Reward is DestroyDiceReward)
                {
                    (shopItem.Reward as DestroyDiceReward).GetReward(() => 
                    {
                        BuyShopItem();
                        // Also records this kind of purchase in the player data.
                        playerData.DestroyDiceShopItemBought();

                        if (oneUseOnly)
                        {
                            ToggleGameObjectToHideWhenBought(false);
                        }
                    });
                }
                else if (shopItem.Reward is DuplicateDiceReward)
                {
                    (shopItem.Reward as DuplicateDiceReward).GetReward(() =>
                    {
                        BuyShopItem();
                        playerData.DuplicateDiceShopItemBought();

                        if (oneUseOnly)
                        {
                            ToggleGameObjectToHideWhenBought(false);
                        }
                    });
                }
                else if (shopItem.Reward is ForgeDiceReward)
                {
                    (shopItem.Reward as ForgeDiceReward).GetReward(() =>
                    {
                        BuyShopItem();

                        if (oneUseOnly)
                        {
                            ToggleGameObjectToHideWhenBought(false);
                        }
                    });
                }
                else
                {
                    // Gold is charged before the reward is granted.
                    BuyShopItem();
                    shopItem.Reward.GetReward();

                    if (oneUseOnly)
                    {
                        ToggleGameObjectToHideWhenBought(false);
                    }
                }
            }
            else
            {
                wasBought = true;
                playerData.ModifyGold(-GetCost());

                if (oneUseOnly)
                {
                    ToggleGameObjectToHideWhenBought(false);
                }
            }
        }

        private void BuyShopItem()
        {
            wasBought = true;
            // The cost is read at charge time, after discounts, through the virtual GetCost.
            playerData.ModifyGold(-GetCost());
        }

        public void ConfirmShopItemButtonPressedUpdateCosts()
        {
            Debug.Log("********ConfirmShopItemButtonPressedUpdateCosts********");
            // Deferred one frame, so the label reads the gold total after the changes made in this
            // frame.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                // Unity's null check skips instances whose item was never set or has been
                // destroyed.
                if (shopItem)
                {
                    SetShopItemCostText();

                    Debug.Log("********ConfirmShopItemButtonPressedUpdateCosts AFTER FRAME: " + iconAndTextRectTransform + "********");

                    // Skipped when the field is not assigned.
                    if (iconAndTextRectTransform)
                    {
                        Debug.Log("********ConfirmShopItemButtonPressedUpdateCosts AFTER FRAME NAME: " + iconAndTextRectTransform.name + "********");
                        Debug.Log("********ConfirmShopItemButtonPressedUpdateCosts AFTER FRAME PARENT: " + iconAndTextRectTransform.parent.name + "********");

                        LayoutRebuilder.ForceRebuildLayoutImmediate(iconAndTextRectTransform);
                    }
                }
            });
        }

        public void OnUpdateCosts()
        {
            ConfirmShopItemButtonPressedUpdateCosts();
        }
    }
}
