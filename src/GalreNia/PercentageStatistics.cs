/*
 * Keeps a float percentage per save key and formats it with a percent sign, adding a space before
 * the sign for languages LanguagesIndexes reports as needing one. Set, add and subtract each load,
 * change and save only the given character's key.
 */
using Astrea;
using UnityEngine;

namespace GalreNia
{
    /// <summary>
    /// Percentage statistics (float)
    /// </summary>
    [CreateAssetMenu(fileName = "Percentage", menuName = "Data/Statistics/StatisticsData/Percentage")]
    public class PercentageStatistics : StatisticsData
    {
        [System.Serializable]
        public class Data
        {
            public float value;
        }
        public Data data;

        public override string GetValue()
        {
            string percentage = "%";
            if (LanguagesIndexes.IsLanguageWithSpaceBeforePercentage())
                percentage = " " + percentage;

            // There is no hidden check and no rounding: 12.5 displays as "12.5%", or as "12.5 %"
            // in the spaced form.
            return data.value.ToString() + percentage;
        }

        protected override void SerializeValue()
        {
            jsonValueSerialized = JsonUtility.ToJson(data);
        }

        protected override void DeserializeValue()
        {
            JsonUtility.FromJsonOverwrite(jsonValueSerialized, data);
        }

        public override void Clear()
        {
            data.value = 0;
        }

        public void SetValuAndSave(string characterName, float newValue)
        {
            LoadStatisticsData(characterName);
            data.value = newValue;
            SaveStatisticsData(characterName);
        }

        public void AddAndSave(string characterName, float addValue)
        {
            LoadStatisticsData(characterName);
            data.value += addValue;
            SaveStatisticsData(characterName);
        }

        public void SubtractAndSave(string characterName, float subtractValue)
        {
            LoadStatisticsData(characterName);
            data.value -= subtractValue;
            SaveStatisticsData(characterName);
        }
    }
}
