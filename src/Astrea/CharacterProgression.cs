using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// A character's saved progression: unlock, XP, difficulty levels reached and defeated.
    /// The level table itself belongs to the character that holds this block.
    /// </summary>
    [Serializable]
    public class CharacterProgression
    {
        public bool CharacterUnlocked;
        public bool AstreaHeartReached;
        public int CharacterXP;
        public int FirstChestPicksCounter;

        [Header("Difficulty")]
        public int CurrentAnomalyLevel = -1;
        public int UnlockedAnomalyLevel = -1;
        public int CurrentAstreaLevel = -1;
        public int UnlockedAstreaLevel = -1;
        public List<int> AnomalyLevelsDefeated = new List<int>();
        public List<int> AstreaLevelsDefeated = new List<int>();
        public bool MaxNonHiddenAnomalyLevelDefeated;
        public bool MaxNonHiddenAstreaLevelDefeated;
        public bool MaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime;
        public bool AnomalyLevelHiddenDefeated;
        public bool AstreaLevelHiddenDefeated;

        [Header("Level Unlockables")]
        [SerializeField] private List<CharacterLevelUnlockables> characterLevelUnlockables = new List<CharacterLevelUnlockables>();

        /// <summary>
        /// The character this block belongs to, set when the character asset is enabled.
        /// </summary>
        [NonSerialized] public Character Character;

        /// <summary>
        /// The XP it takes to reach the last level: the sum of every level's XP.
        /// </summary>
        public int GetXPSumAmount()
        {
            int sum = 0;
            for (int level = 0; Character != null && Character.GetCharacterNextLevelXP(level) > 0; level++)
            {
                sum += Character.GetCharacterNextLevelXP(level);
            }
            return sum;
        }

        /// <summary>
        /// 0 to 100: how much of the XP to the last level the character has.
        /// </summary>
        public float CharacterProgressionPercentage => GetXPSumAmount() > 0 ? 100f * Mathf.Min(CharacterXP, GetXPSumAmount()) / GetXPSumAmount() : 0f;

        /// <summary>
        /// The still-locked character that the given level or a lower one unlocks, or null.
        /// </summary>
        public CharacterLevelUnlockables GetCharacterLevelUnlockablesUnlockCharacterOnCurrentOrLowerLevels(int characterLevel)
        {
            for (int i = 0; i < characterLevelUnlockables.Count; i++)
            {
                CharacterLevelUnlockables unlockables = characterLevelUnlockables[i];
                if (unlockables.level <= characterLevel && unlockables.character != null && !unlockables.character.CharacterProgression.CharacterUnlocked)
                {
                    return unlockables;
                }
            }
            return null;
        }
    }
}
