/*
 * Shop slot for upgrading one current companion, priced from that companion's next level.
 */
using UnityEngine;

namespace Astrea
{
    public class SentinelUpgradeShopItemInstance : ShopItemInstance
    {
        #region Variables
        #region Inspector
        [SerializeField] private GameObject noCurrentLevelShadow;
        #endregion

        #region Private
        /// <summary>
        /// Null until the two-argument Initialize runs; GetCost reads it.
        /// </summary>
        private RuntimeCompanion runtimeCompanion = null;
        #endregion
        #endregion Variables

        #region Methods
        #region Public
        public void Initialize(SentinelUpgradeShopItem sentinelUpgradeShopItem, RuntimeCompanion runtimeCompanion)
        {
            this.runtimeCompanion = runtimeCompanion;
            Initialize(sentinelUpgradeShopItem);
        }
        public void CompanionUpgradedUpdateValue()
        {
            // Reruns base initialization with the stored item and companion, so anything derived
            // from the companion level is recomputed.
            Initialize(shopItem);
        }
        public override int GetCost()
        {
            // Prices the next level: a companion at level 2 is charged the table entry for 3, and
            // at level 4 or above the clamp in SentinelUpgradeShopItem.GetCost keeps the index at
            // 4.
            return ((SentinelUpgradeShopItem)shopItem).GetCost(runtimeCompanion.CompanionLevel + 1);
        }
        public override void ToggleGameObjectToHideWhenBought(bool value)
        {
            base.ToggleGameObjectToHideWhenBought(value);
            // Companion hide when bought bool false puts the no current level
            // shadow down, but in this case we don't want to show it
            if (!value)
            {
                noCurrentLevelShadow.SetActive(false);
            }
        }

        #endregion Public
        #endregion Methods
    }
}
