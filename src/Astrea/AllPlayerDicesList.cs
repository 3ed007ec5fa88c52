using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Every player die, the list the compendium and the save system look dice up in.
    /// </summary>
    [CreateAssetMenu(fileName = "AllPlayerDicesList", menuName = "Data/Battle/Dice System/All Player Dices List")]
    public class AllPlayerDicesList : AllDicesList
    {
        /// <summary>
        /// Counts the player dice of the assets, leaving out tutorial dice and debug dice (those
        /// whose tier has no ID).
        /// </summary>
        public int GetAllPlayerDiceTotalWithoutTutorialAndDebug()
        {
            int total = 0;
            for (int i = 0; i < dice.Count; i++)
            {
                if (IsCountedPlayerDice(dice[i]))
                {
                    total++;
                }
            }
            return total;
        }

        /// <summary>
        /// Same dice as the total above, only those already discovered.
        /// </summary>
        public int GetAllPlayerDiceDiscoveredTotal()
        {
            int total = 0;
            for (int i = 0; i < dice.Count; i++)
            {
                if (IsCountedPlayerDice(dice[i]) && (dice[i] as PlayerDice).CompendiumItemState == CompendiumItemState.Discovered)
                {
                    total++;
                }
            }
            return total;
        }

        private bool IsCountedPlayerDice(Dice die)
        {
            PlayerDice playerDice = die as PlayerDice;
            if (playerDice == null || playerDice.Tutorial)
            {
                return false;
            }

            return playerDice.DiceTier != null && !string.IsNullOrEmpty(playerDice.DiceTier.DiceTierID);
        }
    }
}
