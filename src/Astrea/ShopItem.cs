/*
 * A purchasable shop entry that holds a reward, a base cost and a one-use flag. The price is
 * worked out in two stages. First, a virtual hook lets subclasses modify the base cost. Then a
 * gift discount is applied, and the Meissa discount wins if both gift flags are set. Subclasses
 * can also override whether the item is shown at all.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShopItem", menuName = "Data/Shop/ShopItem", order = 0)]
    public class ShopItem : ScriptableObject
    {
        [Header("Info")]
        [SerializeField] private Reward reward;
        [SerializeField] protected int cost;
        [SerializeField] private bool oneUseOnly;

        [Header("Meissa and Saiph Gift")]
        [SerializeField] private bool meissaGift;
        [SerializeField] private bool saiphGift;
        /// <summary>
        /// Shown in the inspector only when a gift flag is set, and read only in that case.
        /// </summary>
        [SerializeField, ShowIf("meissaOrSaiphGift")] private MiscOmensHandler miscOmensHandler;

        public Reward Reward => reward;
        /// <summary>
        /// The base cost, without modifications or discounts.
        /// </summary>
        public int RawCost => cost;
        public bool OneUseOnly => oneUseOnly;

        private bool meissaOrSaiphGift => meissaGift || saiphGift;

        public virtual int GetCost() 
        {
            // Modifications are applied before the gift discount, so the discount multiplies the
            // already modified cost.
            return GetCostWithGiftsCheck(GetCostWithModifications());
        }

        protected virtual int GetCostWithModifications()
        {
            return cost;
        }

        protected int GetCostWithGiftsCheck(int cost)
        {
            // Meissa is checked first, so an item with both flags gets only the Meissa discount.
            if (meissaGift)
            {
                return GetCostWithMeissaDiscount(cost);
            }
            else if (saiphGift)
            {
                return GetCostWithSaiphDiscount(cost);
            }

            return cost;
        }

        protected int GetCostWithMeissaDiscount(int cost)
        {
            // The cost is multiplied by the discount amount and then floored. For example, cost 25
            // with 0.75 gives 18.75, which becomes 18.
            return Mathf.FloorToInt(cost * miscOmensHandler.GetMeissasDiscountAmount());
        }

        protected int GetCostWithSaiphDiscount(int cost)
        {
            return Mathf.FloorToInt(cost * miscOmensHandler.GetSaiphsDiscountAmount());
        }

        /// <summary>
        /// Override this method if shop item has its unique condition to be displayed in the shop
        /// </summary>
        public virtual bool CheckCondition()
        {
            return true;
        }
    }
}
