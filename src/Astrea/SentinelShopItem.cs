/*
 * Shop item whose price comes from a per-level cost table, indexed by a shared companion-level
 * reward value.
 */
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SentinelShopItem", menuName = "Data/Shop/SentinelShopItem", order = 0)]
    public class SentinelShopItem : ShopItem
    {
        #region Variables
        #region Inspector
        [Header("Sentinel Shop Item")]
        [SerializeField] private IntReference companionLevelRewardIntReference;
        /// <summary>
        /// Also read by SentinelUpgradeShopItem, which indexes it by companion level clamped to 4.
        /// </summary>
        [SerializeField] private int[] sentinelCosts;
        #endregion Inspector
        #endregion Variables

        #region Properties
        public int[] SentinelCosts => sentinelCosts;
        #endregion Properties


        #region Methods
        protected override int GetCostWithModifications()
        {
            // The reference value is used directly as the index, so it must lie between 0 and the
            // table length minus one; a value of 2 selects the third cost.
            return sentinelCosts[companionLevelRewardIntReference.Value];
        }
        #endregion Methods
    }
}
