/*
 * Recomputes the average dice pool size per victory from two other counters, first for the
 * all-characters key and then for the character's key.
 */
using UnityEngine;

namespace GalreNia
{
    [CreateAssetMenu(fileName = "VictoryDicePoolSizeAverageStatistics", menuName = "Data/Statistics/StatisticsData/VictoryDicePoolSizeAverageStatistics")]
    public class VictoryDicePoolSizeAverageStatistics : CountStatistics
    {
        [SerializeField] private CountStatistics totalVictory;
        [SerializeField] private CountStatistics totalVictoryDicePoolSize;

        public void SetVictoryDicePoolSizeAverage(string characterName)
        {
            SetVictoryDicePoolSizeAverageDefault("");
            SetVictoryDicePoolSizeAverageDefault(characterName);
        }

        private void SetVictoryDicePoolSizeAverageDefault(string characterName)
        {
            LoadStatisticsData(characterName);
            totalVictory.LoadStatisticsData(characterName);
            totalVictoryDicePoolSize.LoadStatisticsData(characterName);
            // The quotient is truncated toward zero: a total pool size of 23 over 4 victories
            // stores 5.
            data.value = (int)((float)totalVictoryDicePoolSize.data.value / (float)totalVictory.data.value);
            SaveStatisticsData(characterName);
        }
    }
}
