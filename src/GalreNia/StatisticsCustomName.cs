using Astrea;
using UnityEngine;

namespace GalreNia
{
    /// <summary>
    /// The layout to create custom localization names in the displayed StatisticsData.
    /// </summary>
    public abstract class StatisticsCustomName : ScriptableObject
    {
        /// <summary>
        /// Returns a custom localization names in the displayed StatisticsData.
        /// </summary>
        public abstract string GetCustomName(StatisticsData statisticsData);

        /// <summary>
        /// Lets layouts look up an ID through the shared LocalizationManager.
        /// </summary>
        protected string GetLocalizedString(string ID)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(ID);
        }
    }
}
