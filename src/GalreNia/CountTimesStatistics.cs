/*
 * Keeps a float multiplier per save key and displays it with an "x" suffix. Its set, add and
 * subtract operations each load, change and save only the given character's key.
 */
using UnityEngine;

namespace GalreNia
{
    /// <summary>
    /// Count times statistics (float)
    /// </summary>
    [CreateAssetMenu(fileName = "Count Times", menuName = "Data/Statistics/StatisticsData/Count Times")]
    public class CountTimesStatistics : StatisticsData
    {
        [System.Serializable]
        public class Data
        {
            public float value;
        }
        public Data data;

        public override string GetValue()
        {
            // There is no hidden check here, unlike the counters; a value of 2.5 displays as
            // "2.5x".
            return data.value.ToString() + "x";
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

        /// <summary>
        /// The int argument is widened to the stored float.
        /// </summary>
        public void SetValueAndSave(string characterName, int newValue)
        {
            LoadStatisticsData(characterName);
            data.value = newValue;
            SaveStatisticsData(characterName);
        }

        public void AddAndSave(string characterName, int addValue)
        {
            LoadStatisticsData(characterName);
            data.value += addValue;
            SaveStatisticsData(characterName);
        }

        public void SubtractAndSave(string characterName, int subtractValue)
        {
            LoadStatisticsData(characterName);
            data.value -= subtractValue;
            SaveStatisticsData(characterName);
        }
    }
}
