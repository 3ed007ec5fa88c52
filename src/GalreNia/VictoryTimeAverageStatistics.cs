/*
 * Recomputes the average victory time from a total time and a victory count, first for the
 * all-characters key and then for the character's key.
 */
using UnityEngine;

namespace GalreNia
{
    [CreateAssetMenu(fileName = "VictoryTimeAverageStatistics", menuName = "Data/Statistics/StatisticsData/VictoryTimeAverageStatistics")]
    public class VictoryTimeAverageStatistics : TimerStatistics
    {
        [SerializeField] private CountStatistics totalVictory;
        [SerializeField] private TimerStatistics totalTimeVictory;

        public void SetVictoryAverageTime(string characterName)
        {
            SetVictoryAverageTimeDefault("");
            SetVictoryAverageTimeDefault(characterName);
        }

        private void SetVictoryAverageTimeDefault(string characterName)
        {
            LoadStatisticsData(characterName);
            totalVictory.LoadStatisticsData(characterName);
            totalTimeVictory.LoadStatisticsData(characterName);
            // 600 s over 4 victories stores 150, shown as "0h 2m 30s". With no victories and no
            // time the result is NaN, which GetValue shows as zero.
            data.value = totalTimeVictory.data.value / totalVictory.data.value;
            SaveStatisticsData(characterName);
        }
    }
}
