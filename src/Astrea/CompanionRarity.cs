using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The odds of the sentinel tiers a sentinel reward offers.
    /// </summary>
    [CreateAssetMenu(fileName = "CompanionRarity", menuName = "Data/Battle/Companions/Companion Rarity")]
    public class CompanionRarity : ScriptableObject
    {
        [Header("Rarity Tiers")]
        [SerializeField] private List<CompanionRarityTier> companionRarityTiers = new List<CompanionRarityTier>();

        /// <summary>
        /// Picks a tier with the seeded random, each with the chance of its weight among the total.
        /// For example weights 3 and 1 give the first tier 75% of the time.
        /// </summary>
        public CompanionRarityTier GetCompanionRarityTier()
        {
            int totalWeight = 0;
            for (int i = 0; i < companionRarityTiers.Count; i++)
            {
                totalWeight += companionRarityTiers[i].Weight;
            }

            int roll = Random.Range(0, totalWeight);
            for (int i = 0; i < companionRarityTiers.Count; i++)
            {
                roll -= companionRarityTiers[i].Weight;
                if (roll < 0)
                {
                    return companionRarityTiers[i];
                }
            }

            return companionRarityTiers[companionRarityTiers.Count - 1];
        }
    }
}
