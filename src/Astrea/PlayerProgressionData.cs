/*
 * Keeps the cross-run progression: character unlocks, Astrea's Heart and purification results,
 * difficulty unlocks and the demo first-play flags. Each change is written to the save system's
 * cache through a per-field save call. Only some methods then call StoreCachedFile; the others
 * leave the file to the caller. LoadPlayerProgression fills the character data from the save.
 * Every query runs over GetPlayableCharacters, a fresh filtered list. So a TrueForAll query is
 * true and an Exists query is false when no character is playable.
 */
using System;
using System.Collections.Generic;
using GalreNia;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The progression kept across runs: which characters are unlocked, who reached or purified
    /// Astrea's Heart, the shared difficulty unlocks, and the demo's first-play flags. Each query
    /// looks only at playable characters (those without CharacterEnum set).
    /// </summary>
    [CreateAssetMenu(fileName = "PlayerProgressionData", menuName = "Data/Progression/PlayerProgressionData")]
    public class PlayerProgressionData : ScriptableObject
    {
        /// <summary>
        /// The highest character level.
        /// </summary>
        private const int MaxCharacterLevel = 6;

        [Header("Assets")]
        [SerializeField] private CharactersList charactersList;
        [SerializeField] private PlayerData playerData;
        [SerializeField] private SaveSystem saveSystem;
        [SerializeField] private GameController gameController;
        [SerializeField] private AchievementsList achievementsList;

        [Header("Characters")]
        [SerializeField] private Character moonieCharacter;
        [SerializeField] private Character cellariusCharacter;
        [SerializeField] private Character orionCharacter;

        [Header("Difficulty Level")]
        [SerializeField] private DifficultyLevel anomalyLevel;
        [SerializeField] private DifficultyLevel astreaLevel;

        [Header("First Time Playing With Moonie")]
        [SerializeField] private string firstBattleOverrideCorruptedAnimalPackageName;
        [SerializeField] private string secondBattleOverrideCorruptedAnimalPackageName;
        [SerializeField] private string thirdBattleOverrideCorruptedAnimalPackageName;
        [SerializeField] private string thirdBattleHardOverrideCorruptedAnimalPackageName;

        [Header("Statistics")]
        [SerializeField] private StatisticsData[] statisticsDatas = new StatisticsData[0];

        /// <summary>
        /// These flags are not serialized into the asset, so they start true and persist only
        /// through the save system calls. The NaughtyAttributes attribute only shows them in the
        /// inspector.
        /// </summary>
        [NonSerialized, ShowNonSerializedField] public bool FirstTimePlayingWithMoonieDemo = true;
        [NonSerialized, ShowNonSerializedField] public bool FirstTimePlayingWithCellariusDemo = true;

        public CharactersList CharactersList => charactersList;
        public PlayerData PlayerData => playerData;
        public AchievementsList AchievementsList => achievementsList;
        public Character MoonieCharacter => moonieCharacter;
        public Character CellariusCharacter => cellariusCharacter;
        public Character OrionCharacter => orionCharacter;
        public string FirstBattleOverrideCorruptedAnimalPackageName => firstBattleOverrideCorruptedAnimalPackageName;
        public string SecondBattleOverrideCorruptedAnimalPackageName => secondBattleOverrideCorruptedAnimalPackageName;
        public string ThirdBattleOverrideCorruptedAnimalPackageName => thirdBattleOverrideCorruptedAnimalPackageName;
        public string ThirdBattleHardOverrideCorruptedAnimalPackageName => thirdBattleHardOverrideCorruptedAnimalPackageName;
        public bool IsOrionUnlocked => orionCharacter.CharacterProgression.CharacterUnlocked;

        /// <summary>
        /// 0 to 100: the mean of the characters' own progression and of the achievements unlocked.
        /// </summary>
        public float PlayerProgressionPercentage
        {
            get
            {
                List<Character> characters = GetPlayableCharacters();
                float charactersPercentage = 0f;
                for (int i = 0; i < characters.Count; i++)
                {
                    charactersPercentage += characters[i].CharacterProgression.CharacterProgressionPercentage;
                }
                // With no playable characters the division is skipped, leaving that half at 0
                // instead of dividing by zero.
                if (characters.Count > 0)
                {
                    charactersPercentage /= characters.Count;
                }

                // With no achievements counted, the achievements half is 0, so the result cannot
                // exceed 50.
                float achievementsPercentage = achievementsList.GetTotalAchievementsAmount(true) > 0 ? achievementsList.GetUnlockedAchievementsPercentage() * 100f : 0f;

                // Example: two characters at 50 and 100 give 75, and 0.4 of the achievements
                // unlocked gives 40. The result is (75 + 40) / 2 = 57.5.
                return (charactersPercentage + achievementsPercentage) / 2f;
            }
        }

        #region Load
        /// <summary>
        /// Loads every character's progression and the demo flags. The first character starts
        /// unlocked on a new profile.
        /// </summary>
        public void LoadPlayerProgression()
        {
            // The progression and the demo flags are loaded before the unlock check, which reads
            // the loaded keys.
            saveSystem.LoadPlayerProgression();
            saveSystem.LoadFirstTimePlayingWithMoonieAndCellarius();

            // Only when no unlock key is saved for Moonie is the character unlocked here. The
            // unlock goes to the cache, and the file is not stored.
            if (!saveSystem.HasCharacterUnlockedKey(moonieCharacter))
            {
                UnlockCharacter(moonieCharacter);
            }
        }
        #endregion

        #region Characters
        public List<Character> GetPlayableCharacters()
        {
            List<Character> characters = new List<Character>();
            // Keeps list order and skips entries whose CharacterEnum is set. A new list is built
            // each call, so callers may change it freely.
            for (int i = 0; i < charactersList.charactersList.Length; i++)
            {
                if (!charactersList.charactersList[i].CharacterEnum)
                {
                    characters.Add(charactersList.charactersList[i]);
                }
            }

            return characters;
        }

        /// <summary>
        /// Unlocks and saves; with storeCachedFile the whole cached save is written to disk too.
        /// </summary>
        public void UnlockCharacter(Character character, bool storeCachedFile = false)
        {
            // Unlocking a character that is already unlocked sets the same flag and saves again,
            // with no other effect here.
            character.CharacterProgression.CharacterUnlocked = true;
            saveSystem.SaveCharacterUnlocked(character);

            if (storeCachedFile)
            {
                saveSystem.StoreCachedFile();
            }
        }

        public void UnlockOrion()
        {
            UnlockCharacter(orionCharacter);
        }

        public bool AllCharactersOnMaxLevel()
        {
            // Each playable character's level is compared with MaxCharacterLevel (6) using >=. The
            // result is true for an empty list.
            return GetPlayableCharacters().TrueForAll(character => character.GetCharacterLevel() >= MaxCharacterLevel);
        }
        #endregion

        #region Astrea's Heart
        public void AstreaHeartReachedCurrentCharacter()
        {
            Character currentCharacter = playerData.CurrentCharacter;
            // Only the current character changes, and only in the cache.
            currentCharacter.CharacterProgression.AstreaHeartReached = true;
            saveSystem.SaveCharacterAstreaHeartReached(currentCharacter);
        }

        public bool AllCharactersReachedAstreaHeart()
        {
            return GetPlayableCharacters().TrueForAll(character => character.CharacterProgression.AstreaHeartReached);
        }

        public bool AllCharactersButOrionReachedAstreaHeart()
        {
            // Orion is skipped by identity, so whether Orion reached the Heart never affects the
            // result.
            return GetPlayableCharacters().TrueForAll(character => character == orionCharacter || character.CharacterProgression.AstreaHeartReached);
        }

        public bool AllCharactersButOrionAndCurrentCharacterReachedAstreaHeart()
        {
            Character currentCharacter = playerData.CurrentCharacter;
            // True when every playable character other than Orion and the current one reached the
            // Heart. Those two are never checked.
            return GetPlayableCharacters().TrueForAll(character => character == orionCharacter || character == currentCharacter || character.CharacterProgression.AstreaHeartReached);
        }

        public bool AtLeastOneCharactersReachedAstreaHeart()
        {
            // Exists is false on an empty list, so NoCharactersReachedAstreaHeart is then true.
            return GetPlayableCharacters().Exists(character => character.CharacterProgression.AstreaHeartReached);
        }

        public bool NoCharactersReachedAstreaHeart()
        {
            return !AtLeastOneCharactersReachedAstreaHeart();
        }

        /// <summary>
        /// A character has purified Astrea once its hero achievement is unlocked.
        /// </summary>
        public bool AllCharactersDefeatedAstrea()
        {
            // Purification is read from each character's hero achievement, not from the
            // progression data.
            return GetPlayableCharacters().TrueForAll(character => character.CharacterAchievement.HeroAchievementData.IsUnlocked());
        }
        #endregion

        #region Difficulty Levels
        public bool AllCharactersButCurrentDefeatedMaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime()
        {
            Character currentCharacter = playerData.CurrentCharacter;
            // The current character is skipped, so the check passes when only that character's
            // flag is missing.
            return GetPlayableCharacters().TrueForAll(character => character == currentCharacter || character.CharacterProgression.MaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime);
        }

        public bool IsAnyCharacterWitUnlockedAnomalyLevelHigherThanMinusOne()
        {
            // -1 marks an anomaly level not unlocked at all. This is therefore true once any
            // character has level 0 or above.
            return GetPlayableCharacters().Exists(character => character.CharacterProgression.UnlockedAnomalyLevel > -1);
        }

        /// <summary>
        /// Writes to the save cache only; the caller stores the file.
        /// </summary>
        public void SetAndSaveAllCharactersCurrentAndUnlockedAstreaLevel(int astreaLevelValue)
        {
            List<Character> characters = GetPlayableCharacters();
            for (int i = 0; i < characters.Count; i++)
            {
                // Current and unlocked levels get the same value for every playable character,
                // with no bounds check against astreaLevel.
                characters[i].CharacterProgression.CurrentAstreaLevel = astreaLevelValue;
                characters[i].CharacterProgression.UnlockedAstreaLevel = astreaLevelValue;
            }

            saveSystem.SaveCurrentAndUnlockedAstreaLevelAllCharacters();
        }

        /// <summary>
        /// Raises by one every unlocked level that is unlocked at all (not -1), up to the last
        /// level (the hidden one).
        /// </summary>
        public void IncreaseAndSaveAllCharactersUnlockedAnomalyLevelAndAstreaLevel()
        {
            List<Character> characters = GetPlayableCharacters();
            for (int i = 0; i < characters.Count; i++)
            {
                CharacterProgression characterProgression = characters[i].CharacterProgression;

                if (characterProgression.UnlockedAnomalyLevel != -1)
                {
                    // Example: with five anomaly levels (last index 4), 2 becomes 3 and 4 stays 4.
                    // A character at -1 keeps -1, so this never unlocks a first level.
                    characterProgression.UnlockedAnomalyLevel = Mathf.Min(characterProgression.UnlockedAnomalyLevel + 1, anomalyLevel.DifficultyLevelDatas.Length - 1);
                }

                if (characterProgression.UnlockedAstreaLevel != -1)
                {
                    // Same clamp for the Astrea levels, against astreaLevel's last index.
                    characterProgression.UnlockedAstreaLevel = Mathf.Min(characterProgression.UnlockedAstreaLevel + 1, astreaLevel.DifficultyLevelDatas.Length - 1);
                }
            }

            saveSystem.SaveUnlockedAnomalyLevelAndAstreaLevelAllCharacters();
        }
        #endregion

        #region Demo
        /// <summary>
        /// In the demo the first run with Moonie or Cellarius is over once a run ends.
        /// </summary>
        public void SetFirstTimePlayedDemo()
        {
            // Outside the demo, the flags are left as they are.
            if (!gameController.IsDemo)
            {
                return;
            }

            Character currentCharacter = playerData.CurrentCharacter;
            // Each flag flips from true to false once and is saved only on that change. Any other
            // current character changes nothing.
            if (currentCharacter == moonieCharacter && FirstTimePlayingWithMoonieDemo)
            {
                FirstTimePlayingWithMoonieDemo = false;
                saveSystem.SaveFirstTimePlayingWithMoonieDemo();
            }
            else if (currentCharacter == cellariusCharacter && FirstTimePlayingWithCellariusDemo)
            {
                FirstTimePlayingWithCellariusDemo = false;
                saveSystem.SaveFirstTimePlayingWithCellariusDemo();
            }
        }
        #endregion

        #region Debug
        [Button]
        public void EraseStatistics()
        {
            for (int i = 0; i < statisticsDatas.Length; i++)
            {
                // In-memory statistics are cleared first. Then the saved run stats are deleted and
                // the file is stored.
                statisticsDatas[i].Clear();
            }

            saveSystem.DeleteRunStats();
            saveSystem.StoreCachedFile();
        }

        /// <summary>
        /// Every character unlocked at max level, with Astrea's Heart reached and every non-hidden
        /// difficulty level unlocked; a current level still locked (-1) becomes the first one (0).
        /// </summary>
        [Button]
        public void UnlockAllProgression()
        {
            List<Character> characters = GetPlayableCharacters();
            for (int i = 0; i < characters.Count; i++)
            {
                Character character = characters[i];
                CharacterProgression characterProgression = character.CharacterProgression;

                characterProgression.CharacterUnlocked = true;
                saveSystem.SaveCharacterUnlocked(character);

                characterProgression.CharacterXP = characterProgression.GetXPSumAmount();
                saveSystem.SaveCharacterXP(character, false);

                characterProgression.AstreaHeartReached = true;
                saveSystem.SaveCharacterAstreaHeartReached(character);

                // Unlocked levels go to MaxNonHiddenLevel, so the hidden last level stays locked.
                characterProgression.UnlockedAnomalyLevel = anomalyLevel.MaxNonHiddenLevel;
                saveSystem.SaveCharacterUnlockedAnomalyLevel(character);
                // A current level of -1 becomes 0, while a chosen level is kept; for example, 2
                // stays 2.
                characterProgression.CurrentAnomalyLevel = Mathf.Max(characterProgression.CurrentAnomalyLevel, 0);
                saveSystem.SaveCharacterCurrentAnomalyLevel(character);

                characterProgression.UnlockedAstreaLevel = astreaLevel.MaxNonHiddenLevel;
                saveSystem.SaveCharacterUnlockedAstreaLevel(character);
                characterProgression.CurrentAstreaLevel = Mathf.Max(characterProgression.CurrentAstreaLevel, 0);
                saveSystem.SaveCharacterCurrentAstreaLevel(character);
            }

            // The file is written once, after all characters are updated.
            saveSystem.StoreCachedFile();
        }

        /// <summary>
        /// Deletes every character's saved progression and reloads it, which leaves only the first
        /// character unlocked.
        /// </summary>
        [Button]
        public void EraseAllProgression()
        {
            saveSystem.DeletePlayerProgression();
            // Reloading after the delete runs LoadPlayerProgression's unlock check against the
            // emptied save before the file is stored.
            LoadPlayerProgression();
            saveSystem.StoreCachedFile();
        }
        #endregion
    }
}
