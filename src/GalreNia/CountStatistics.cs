/*
 * Stores one integer per save key and offers operations that load the entry for a character name,
 * change it and save it back. Several operations write both the empty-name key, which gathers all
 * characters, and the given character's key. They load each key before changing it, so the two
 * totals stay independent. Others touch only the character's key. All calls share the one data
 * field, so it holds the value of the last key handled when a method returns.
 */
using UnityEngine;

namespace GalreNia
{
    /// <summary>
    /// Count statistics (int)
    /// </summary>
    [CreateAssetMenu(fileName = "Count", menuName = "Data/Statistics/StatisticsData/Count")]
    public class CountStatistics : StatisticsData
    {
        [System.Serializable]
        public class Data
        {
            public int value;
        }
        public Data data;

        public override string GetValue()
        {
            if (IsHidden() == true)
                return "";

            return data.value.ToString();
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

        public void SetValueAndSave(string characterName, int newValue)
        {
            // The all-characters key is written first, so afterwards data holds the character's
            // value.
            SetValueAndSaveDefault("", newValue);
            SetValueAndSaveDefault(characterName, newValue);
        }

        private void SetValueAndSaveDefault(string characterName, int newValue)
        {
            LoadStatisticsData(characterName);
            data.value = newValue;
            SaveStatisticsData(characterName);
        }

        public void AddAndSave(string characterName, int addValue, bool dontSaveAllCharacters = false)
        {
            // Passing true updates only the character's key and leaves the all-characters total
            // unchanged.
            if (dontSaveAllCharacters == false)
                AddAndSaveDefault("", addValue);

            AddAndSaveDefault(characterName, addValue);
        }

        private void AddAndSaveDefault(string characterName, int addValue)
        {
            LoadStatisticsData(characterName);
            data.value += addValue;
            SaveStatisticsData(characterName);
        }

        /// <summary>
        /// Unlike AddAndSave, only the character's key is changed.
        /// </summary>
        public void SubtractAndSave(string characterName, int subtractValue)
        {
            LoadStatisticsData(characterName);
            data.value -= subtractValue;
            SaveStatisticsData(characterName);
        }

        public void SetHighestValueAndSave(string characterName, int newValue)
        {
            SetHighestValueAndSaveDefault(characterName, newValue);
        }

        private void SetHighestValueAndSaveDefault(string characterName, int newValue)
        {
            LoadStatisticsData(characterName);

            // 0 is treated as no record yet, so any value replaces it, even a lower or negative
            // one. Stored 0 with new -5 gives -5; stored 8 with new 5 keeps 8 and skips the save.
            if (data.value == 0 || data.value < newValue)
            {
                data.value = newValue;
                SaveStatisticsData(characterName);
            }
        }

        public void AddAndSaveIfNewValueIsEqualValue(string characterName, int addValue, int value)
        {
            AddAndSaveIfNewValueIsEqualValueDefault(characterName, addValue, value);
        }

        private void AddAndSaveIfNewValueIsEqualValueDefault(string characterName, int addValue, int value)
        {
            LoadStatisticsData(characterName);

            int valueAdded = data.value + addValue;

            // Saves only when the sum lands exactly on the expected value. Stored 4, add 1, value
            // 5 saves 5; with value 6, both memory and the save stay unchanged.
            if (value == valueAdded)
            {
                data.value = valueAdded;
                SaveStatisticsData(characterName);
            }
        }

        public int GetCurrentValue(string characterName)
        {
            LoadStatisticsData(characterName);
            return data.value;
        }
    }
}
