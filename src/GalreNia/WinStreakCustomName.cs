/*
 * Builds a statistic's display name by formatting its localized ID string with a win-streak
 * fragment.
 */
using UnityEngine;

namespace GalreNia
{
    [CreateAssetMenu(fileName = "WinStreakCustomName", menuName = "Data/Statistics/StatisticsData/WinStreakCustomName", order = 0)]
    public class WinStreakCustomName : StatisticsCustomName
    {
        public override string GetCustomName(StatisticsData statisticsData)
        {
            string winStreankInfo = "";

            if (statisticsData is AnomalyAndAstreaWinStreakCountStatistics)
            {
                AnomalyAndAstreaWinStreakCountStatistics statistics = statisticsData as AnomalyAndAstreaWinStreakCountStatistics;

                int currentAstreaLevel = statistics.data.CurrentAstreaLevelForWinStreak;
                int currentAnomalyLevel = statistics.data.CurrentAnomalyLevelForWinStreak;
                // A stored anomaly level of -1 is shown as 0.
                if (currentAnomalyLevel == -1)
                    currentAnomalyLevel = 0;

                // An Astrea level above 0 adds that level to the fragment; 0, or the -1 set by
                // Clear, shows the anomaly level alone.
                if (currentAstreaLevel > 0)
                    winStreankInfo = string.Format(GetLocalizedString("WinStreakAnomalyAstrea"), currentAnomalyLevel, currentAstreaLevel);
                else
                    winStreankInfo = string.Format(GetLocalizedString("WinStreakAnomaly"), currentAnomalyLevel);
            }

            // For any other statistic type the fragment stays empty, so the placeholder is filled
            // with nothing.
            return string.Format(GetLocalizedString(statisticsData.GetID()), winStreankInfo);
        }
    }
}
