/*
 * Prices companion upgrades from the sentinel item's cost table and reports whether any current
 * companion can still be upgraded.
 */
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SentinelUpgradeShopItem", menuName = "Data/Shop/SentinelUpgradeShopItem", order = 0)]
    public class SentinelUpgradeShopItem : ShopItem
    {
        #region Variables
        #region Inspector
        [Header("Sentinel Upgrade Shop Item")]
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private SentinelShopItem sentinelShopItem;
        #endregion Inspector
        #endregion Variables

        #region Properties
        #endregion Properties


        #region Methods
        #region Lifetime
        #endregion Lifetime

        #region Public
        public int GetCost(int companionLevel)
        {
            // Levels above 4 use index 4, so level 6 costs the same as level 4; values of 4 or
            // less pass through unchanged.
            if(companionLevel > 4)
            {
                companionLevel = 4;
            }

            // The table entry goes through the base gift check before being returned.
            return GetCostWithGiftsCheck(sentinelShopItem.SentinelCosts[companionLevel]);
        }
        public override bool CheckCondition()
        {
            // With no companions there is nothing to upgrade.
            if(currentCompanions.RuntimeCompanions.Count == 0)
            {
                return false;
            }

            // Starts at 4, so levels of 4 or more never lower it, and the loop ends with the
            // smallest level below 4, or 4 itself. Levels [4, 2] give 2 and return true; [4, 5]
            // stay at 4 and return false.
            int lowerCurrentCompanionLevel = 4;
            for (int i = 0; i < currentCompanions.RuntimeCompanions.Count; i++)
            {
                RuntimeCompanion runtimeCompanion = currentCompanions.RuntimeCompanions[i];
                if(runtimeCompanion.CompanionLevel < lowerCurrentCompanionLevel)
                {
                    lowerCurrentCompanionLevel = runtimeCompanion.CompanionLevel;
                }
            }

            if(lowerCurrentCompanionLevel == 4)
            {
                return false;
            }

            return true;
        }

        #endregion Public
        #region Private
        #endregion Private
        #region Coroutines
        #endregion
        #endregion Methods
    }
}
