using GalreNia;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The statistics shown on one panel of the statistics screen: a character's own, or the
    /// overall ones when there is no character.
    /// </summary>
    [CreateAssetMenu(fileName = "CharacterStatistics", menuName = "Data/Statistics/Character Statistics")]
    public class CharacterStatistics : ScriptableObject
    {
        [Header("Character")]
        [SerializeField] private bool hasCharacter;
        [SerializeField] private Character character;
        [Tooltip("Orion's panel hides his name until he is unlocked.")]
        [SerializeField] private bool orion;

        [Header("Statistics")]
        [SerializeField] private StatisticsData[] statistics = new StatisticsData[0];

        public bool HasCharacter => hasCharacter;
        public bool Orion => orion;

        public Character GetCharacter()
        {
            return character;
        }

        public StatisticsData[] GetAllStatistics()
        {
            return statistics;
        }

        /// <summary>
        /// The character's level, the XP gathered in it and the XP it needs for the next one.
        /// </summary>
        public (int lv, int xt, int xn) GetLvStatistics()
        {
            int level = character.GetCharacterLevel();
            return (level, character.GetCharacterCurrentLevelXP(level), character.GetCharacterNextLevelXP(level));
        }
    }
}
