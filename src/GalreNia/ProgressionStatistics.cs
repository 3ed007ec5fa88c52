/*
 * Shows a progress percentage read live from either a character's progression or the player's
 * overall progression, chosen by one inspector flag; the inspector shows only the reference that
 * flag uses.
 */
using NaughtyAttributes;
using UnityEngine;
using Astrea;

namespace GalreNia
{
    /// <summary>
    /// Gives you a ProgressionPercentage of the character progression or game progression statistics
    /// </summary>
    [CreateAssetMenu(fileName = "ProgressionStatistics", menuName = "Data/Statistics/StatisticsData/ProgressionStatistics")]
    public class ProgressionStatistics : StatisticsData
    {
        [SerializeField] private bool enableCharacterProgression;

        [SerializeField, HideIf("enableCharacterProgression")]
        private PlayerProgressionData playerProgressionData;

        [SerializeField, ShowIf("enableCharacterProgression")]
        private CharacterProgression characterProgression;

        public override string GetValue()
        {
            string percentage = "%";
            if (LanguagesIndexes.IsLanguageWithSpaceBeforePercentage())
                percentage = " " + percentage;

            // Formatted with two decimals, so 42.5 becomes "42.50%".
            if (enableCharacterProgression == true)
                return characterProgression.CharacterProgressionPercentage.ToString("F2") + percentage;
            else
                return playerProgressionData.PlayerProgressionPercentage.ToString("F2") + percentage;
        }

        /// <summary>
        /// Nothing is saved; the value always comes from the referenced progression object.
        /// </summary>
        protected override void SerializeValue() {}

        protected override void DeserializeValue() {}

        public override void Clear() {}
    }
}
