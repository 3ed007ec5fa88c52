/*
 * Shows a name with no value: GetValue always returns an empty string, and nothing is stored or
 * cleared.
 */
using UnityEngine;

namespace GalreNia
{
    [CreateAssetMenu(fileName = "WordOnlyNonStatistics", menuName = "Data/Statistics/StatisticsData/WordOnlyNonStatistics")]
    public class WordOnlyNonStatistics : StatisticsData
    {
        public override string GetValue()
        {
            return "";
        }

        protected override void SerializeValue() { }

        protected override void DeserializeValue() { }

        public override void Clear() { }
    }
}
