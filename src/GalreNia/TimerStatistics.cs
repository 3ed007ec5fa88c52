/*
 * Keeps a duration in seconds per save key and shows it as hours, minutes and seconds. AddAndSave
 * updates both the all-characters key and the character's key, while the best-time and subtract
 * operations touch only the character's key.
 */
using System;
using UnityEngine;

namespace GalreNia
{
    /// <summary>
    /// Timer statistics (float)
    /// </summary>
    [CreateAssetMenu(fileName = "Timer", menuName = "Data/Statistics/StatisticsData/Timer")]
    public class TimerStatistics : StatisticsData
    {
        [System.Serializable]
        public class Data
        {
            public float value;
        }
        public Data data;

        public override string GetValue()
        {
            if (IsHidden() == true)
                return "";

            // A NaN, such as a 0/0 average, is zeroed in memory only; the saved entry is not
            // rewritten.
            if (float.IsNaN(data.value))
                data.value = 0;
            
            // Hours come from TotalHours, so they keep growing past a day: 3725.4 s gives "1h 2m
            // 5s" and 90000 s gives "25h 0m 0s".
            TimeSpan time = TimeSpan.FromSeconds(data.value);
            return string.Format("{0}h {1}m {2}s", (int)time.TotalHours, time.Minutes, time.Seconds);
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

        public void SetLowerValueAndSave(string characterName, float newValue)
        {
            SetLowerValueAndSaveDefault(characterName, newValue);
        }

        private void SetLowerValueAndSaveDefault(string characterName, float newValue)
        {
            LoadStatisticsData(characterName);

            // 0 means no record yet; otherwise only a shorter time replaces the stored one, so
            // this keeps the fastest time.
            if (data.value == 0 || data.value > newValue)
            {
                data.value = newValue;
                SaveStatisticsData(characterName);
            }
        }

        public void AddAndSave(string characterName, float addValue)
        {
            AddAndSaveDefault("", addValue);
            AddAndSaveDefault(characterName, addValue);
        }

        private void AddAndSaveDefault(string characterName, float addValue)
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
