/*
 * Tracks a win streak that continues only while the Anomaly level and the Astrea level stay the
 * same between victories. The streak is saved both under the character's name and under the
 * empty-name key that gathers all characters. Every public method goes through the base
 * LoadStatisticsData and SaveStatisticsData, so the single data field is overwritten by whichever
 * key was handled last. A defeat resets the count to 0. A separate best-streak record keeps the
 * highest count together with the levels it was reached at.
 */
using Astrea;
using UnityEngine;

namespace GalreNia
{
    /// <summary>
    /// Checks if the player won infinitely with the same Astrea level and Anomaly level.
    /// If the player die the win streak count goes back to 0.
    /// </summary>
    [CreateAssetMenu(fileName = "AnomalyAndAstreaWinStreakCountStatistics", menuName = "Data/Statistics/StatisticsData/AnomalyAndAstreaWinStreakCountStatistics")]
    public class AnomalyAndAstreaWinStreakCountStatistics : StatisticsData
    {
        [System.Serializable]
        public class Data
        {
            public int WinStreakAmount;
            public int CurrentAnomalyLevelForWinStreak;
            public int CurrentAstreaLevelForWinStreak;
        }

        /// <summary>
        /// Shared by every key this asset reads or writes; each load replaces it, so it reflects
        /// only the last key handled.
        /// </summary>
        public Data data;

        public override string GetCustomName()
        {
            // -1 marks an entry set by Clear when no serialized text was present; it is shown as a
            // hidden name and an empty value.
            if (data.WinStreakAmount == -1)
                return "??????";

            return base.GetCustomName();
        }

        public override string GetValue()
        {
            if (IsHidden() == true || data.WinStreakAmount == -1)
                return "";

            return data.WinStreakAmount.ToString();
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
            // LoadStatisticsData calls Clear before it resets jsonValueSerialized, so this test
            // sees the text left by the previous load or save on this asset, not the entry about
            // to be read.
            if (jsonValueSerialized == "")
                data.WinStreakAmount = -1;
            else
                data.WinStreakAmount = 0;

            data.CurrentAnomalyLevelForWinStreak = 0;
            data.CurrentAstreaLevelForWinStreak = -1;
        }

        public void VictoryCheckCurrentAnomalyAndAstreaWinStreak(string characterName, PlayerData playerData, int currentAstreaLevel)
        {
            VictoryCheckCurrentAnomalyAndAstreaWinStreakDefault(characterName, playerData, currentAstreaLevel);
            // The empty name is the all-characters key, which keeps its own levels, so its streak
            // can differ from the character's.
            VictoryCheckCurrentAnomalyAndAstreaWinStreakDefault("", playerData, currentAstreaLevel);
        }

        private void VictoryCheckCurrentAnomalyAndAstreaWinStreakDefault(string characterName, PlayerData playerData, int currentAstreaLevel)
        {
            LoadStatisticsData(characterName);

            CharacterProgression characterProgression = playerData.CurrentCharacter.CharacterProgression;

            // A current anomaly level of -1 counts as matching a stored 0. Example: stored anomaly
            // 2, Astrea 3, streak 4; a win at anomaly 2 and Astrea 3 makes 5, while a win at
            // anomaly 3 restarts the streak at 1 with the new levels.
            if ((characterProgression.CurrentAnomalyLevel == data.CurrentAnomalyLevelForWinStreak ||
                (characterProgression.CurrentAnomalyLevel == -1 && data.CurrentAnomalyLevelForWinStreak == 0)) &&
                currentAstreaLevel == data.CurrentAstreaLevelForWinStreak)
            {
                data.WinStreakAmount += 1;
                SaveStatisticsData(characterName);
                return;
            }

            data.WinStreakAmount = 1;
            data.CurrentAnomalyLevelForWinStreak = characterProgression.CurrentAnomalyLevel;
            data.CurrentAstreaLevelForWinStreak = currentAstreaLevel;
            SaveStatisticsData(characterName);
        }

        public void DefeatClearCurrentWinStreak(string characterName)
        {
            // No load happens first, so both keys receive the same in-memory level fields from
            // whatever entry was last loaded, with the count set to 0.
            data.WinStreakAmount = 0;
            SaveStatisticsData(characterName);
            SaveStatisticsData("");
        }

        public int GetCurrentWinStreak(string characterName)
        {
            LoadStatisticsData(characterName);
            return data.WinStreakAmount;
        }

        public void VictoryCheckHighestAnomalyAndAstreaWinStreak(string characterName, PlayerData playerData, int currentWinStreak, int currentAstreaLevel)
        {
            LoadStatisticsData(characterName);

            CharacterProgression characterProgression = playerData.CurrentCharacter.CharacterProgression;

            // With >=, an equal streak also overwrites the stored levels with the current ones;
            // only the character's key is written.
            if (currentWinStreak >= data.WinStreakAmount)
            {
                data.WinStreakAmount = currentWinStreak;
                data.CurrentAnomalyLevelForWinStreak = characterProgression.CurrentAnomalyLevel;
                data.CurrentAstreaLevelForWinStreak = currentAstreaLevel;
                SaveStatisticsData(characterName);
            }
        }
    }
}
