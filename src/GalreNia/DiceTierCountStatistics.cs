/*
 * Counts dice of one configured tier. Each call adds the number of dice of that tier now in the
 * referenced pool to both the character's key and the all-characters key.
 */
using Astrea;
using UnityEngine;

namespace GalreNia
{
    /// <summary>
    /// Count a specific dice tier (tier 1, L, etc)
    /// </summary>
    [CreateAssetMenu(fileName = "DiceTierCountStatistics", menuName = "Data/Statistics/StatisticsData/DiceTierCountStatistics")]
    public class DiceTierCountStatistics : CountStatistics
    {
        [Header("Dice Tier Count Statistics")]
        [SerializeField] private PlayerDiceInventoryData dicePool;
        [SerializeField] private DiceTier diceTier;

        public override string GetCustomName()
        {
            // Replaces the base name entirely, so neither the hidden check nor a custom name
            // layout applies; the tier's localized label fills the localized string's first
            // placeholder.
            return string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(ID), diceTier.GetLocalizedDiceTierWithDie());
        }

        public void AddAndSaveDiceTier(string characterName)
        {
            AddAndSave(characterName, dicePool.GetDiceAmountFromSpecificTier(diceTier));
        }
    }
}
