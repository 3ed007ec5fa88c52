/*
 * Chooses between the anomaly and Astrea DifficultyLevel assets by map location and forwards the
 * battle queries to the chosen one: the anomaly track applies everywhere except Astrea's Heart.
 * Counting non-hidden levels is the exception and selects its track by an argument instead.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DifficultyLevels", menuName = "Data/DifficultyLevels/DifficultyLevels")]
    public class DifficultyLevels : ScriptableObject
    {
        [Header("Difficulty Level Datas")]
        [SerializeField] private DifficultyLevel anomalyLevel;
        [SerializeField] private DifficultyLevel astreaLevel;
        [Header("Assets")]
        [SerializeField] private MapHandler mapHandler;

        public float GetCurrentDifficultyLevelIncreaseMaxCorruptionPercentage()
        {
            return GetCurrentAreaDifficultyLevel().GetDifficultyLevelIncreaseMaxCorruptionPercentage();
        }
        public List<StartingEffect> GetCurrentDifficultyLevelStartingEffects(CorruptedAnimalData corruptedAnimalData, bool startOfBattle)
        {
            return GetCurrentAreaDifficultyLevel().GetDifficultyLevelStartingEffects(corruptedAnimalData, startOfBattle);
        }

        public int GetCurrentDifficultyLevelModifyEnemiesHighestIndex()
        {
            return GetCurrentAreaDifficultyLevel().GetDifficultyLevelModifyEnemiesHighestIndex();
        }

        public List<StartingEffect> GetDifficultyLevelPlayerStartingEffects()
        {
            return GetCurrentAreaDifficultyLevel().GetDifficultyLevelPlayerStartingEffects();
        }

        /// <summary>
        /// Decided again on every call from mapHandler.IsOnAstreasHeart, so the result follows the
        /// player's current node.
        /// </summary>
        private DifficultyLevel GetCurrentAreaDifficultyLevel()
        {
            if (!mapHandler.IsOnAstreasHeart)
            {
                return anomalyLevel;
            }
            else
            {
                return astreaLevel;
            }
        }

        /// <summary>
        /// Selected by the flag rather than by location, so either track can be queried from
        /// anywhere.
        /// </summary>
        public int GetDifficultyLevelsAmountWithoutHidden(bool getAnomalyLevel)
        {
            if(!getAnomalyLevel)
            {
                return astreaLevel.MaxNonHiddenLevel;
            }

            return anomalyLevel.MaxNonHiddenLevel;
        }
    }
}
