using System;
using System.Collections.Generic;

namespace Astrea
{
    /// <summary>
    /// One level (row) of an area's map: a battle level with its normal and hard battle counts and
    /// battle pool, or a level of locations (events, rewards, shops), of which a fixed location
    /// level uses only the first.
    /// </summary>
    [Serializable]
    public class AreaLevel
    {
        public AreaLevelEnum AreaLevelEnum;
        public int BattleNormalAmount;
        public int BattleHardAmount;
        /// <summary>
        /// Hard battles of this level are corrupted oracle battles.
        /// </summary>
        public bool CorruptedOracleBattle;
        public List<BattleCorruptedAnimals> BattleCorruptedAnimals = new List<BattleCorruptedAnimals>();
        public Location[] Locations = new Location[0];
    }
}
