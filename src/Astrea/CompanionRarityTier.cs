using System;

namespace Astrea
{
    /// <summary>
    /// One outcome of a sentinel reward roll: the sentinel tiers it offers, and its weight against
    /// the other outcomes.
    /// </summary>
    [Serializable]
    public class CompanionRarityTier
    {
        public CompanionTier[] CompanionTiers = new CompanionTier[0];
        public int Weight = 1;
    }
}
