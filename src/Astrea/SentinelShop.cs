/*
 * Shop asset that extends the generic shop with the two item definitions the sentinel shop panel
 * uses: one offer for buying a new sentinel and one for upgrading a current companion.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SentinelShop", menuName = "Data/Shop/SentinelShop", order = 0)]
    public class SentinelShop : GenericShop
    {
        #region Variables
        #region Inspector
        /// <summary>
        /// The panel attaches this single item to every new-sentinel slot, so all of those slots
        /// share it.
        /// </summary>
        [SerializeField] private SentinelShopItem sentinelShopItem;
        [SerializeField] private SentinelUpgradeShopItem sentinelUpgradeShopItem;
        #endregion Inspector
        #endregion Variables

        #region Properties
        public SentinelShopItem SentinelShopItem => sentinelShopItem;
        public SentinelUpgradeShopItem SentinelUpgradeShopItem => sentinelUpgradeShopItem;
        
        #endregion Properties
    }
}
