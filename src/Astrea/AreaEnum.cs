using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// An area (chapter) of a run: its map levels, the battle pools shared by its shuffled battle
    /// levels, and its scenery and music.
    /// </summary>
    [CreateAssetMenu(fileName = "AreaEnum", menuName = "Data/Map/AreaEnum")]
    public class AreaEnum : ScriptableObject
    {
        [Header("Area Levels")]
        public AreaLevel[] AreaLevels = new AreaLevel[0];

        [Header("Shuffle Battles")]
        public List<BattleCorruptedAnimals> ShuffleBattleCorruptedAnimals = new List<BattleCorruptedAnimals>();
        public List<BattleCorruptedAnimals> ShuffleHardBattleCorruptedAnimals = new List<BattleCorruptedAnimals>();

        [Header("Enviroment")]
        public AreaEnviromentData AreaEnviromentData;

        /// <summary>
        /// Every battle of the area: the battles of each level, then the shuffle pools, without
        /// repeats.
        /// </summary>
        public List<BattleCorruptedAnimals> GetAllBattleCorruptedAnimals()
        {
            List<BattleCorruptedAnimals> battleCorruptedAnimals = new List<BattleCorruptedAnimals>();

            for (int i = 0; i < AreaLevels.Length; i++)
            {
                AddWithoutRepeats(battleCorruptedAnimals, AreaLevels[i].BattleCorruptedAnimals);
            }

            AddWithoutRepeats(battleCorruptedAnimals, ShuffleBattleCorruptedAnimals);
            AddWithoutRepeats(battleCorruptedAnimals, ShuffleHardBattleCorruptedAnimals);

            return battleCorruptedAnimals;
        }

        /// <summary>
        /// The battles of every level but the last (the boss level), without repeats.
        /// </summary>
        public List<BattleCorruptedAnimals> GetNormalBattleCorruptedAnimalsFromAreaLevelsButBoss()
        {
            List<BattleCorruptedAnimals> battleCorruptedAnimals = new List<BattleCorruptedAnimals>();

            for (int i = 0; i < AreaLevels.Length - 1; i++)
            {
                AddWithoutRepeats(battleCorruptedAnimals, AreaLevels[i].BattleCorruptedAnimals);
            }

            return battleCorruptedAnimals;
        }

        private static void AddWithoutRepeats(List<BattleCorruptedAnimals> target, List<BattleCorruptedAnimals> source)
        {
            for (int i = 0; i < source.Count; i++)
            {
                if (source[i] != null && !target.Contains(source[i]))
                {
                    target.Add(source[i]);
                }
            }
        }
    }
}
