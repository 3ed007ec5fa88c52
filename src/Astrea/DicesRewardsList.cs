using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The dice that can be won as rewards by one character, grouped by tier, plus the dice that
    /// mods add for that character.
    /// </summary>
    [CreateAssetMenu(fileName = "DicesRewardsList", menuName = "Data/Battle/Dice System/Dices Rewards List")]
    public class DicesRewardsList : ScriptableObject
    {
        [Header("Character")]
        public Character Character;

        [Header("Dice")]
        [SerializeField] private DiceTierDiceList[] diceTierDiceLists = new DiceTierDiceList[0];

        [System.NonSerialized]
        private DiceTierDiceList[] diceTierDiceListsMods = new DiceTierDiceList[0];

        public DiceTierDiceList[] DiceTierDiceLists => diceTierDiceLists;
        public DiceTierDiceList[] DiceTierDiceListsMods => diceTierDiceListsMods;

        /// <summary>
        /// All dice of every tier, in tier order; with includeMods the mod dice follow.
        /// </summary>
        public List<Dice> GetAllDice(bool includeMods = false)
        {
            List<Dice> allDice = new List<Dice>();

            for (int i = 0; i < diceTierDiceLists.Length; i++)
            {
                allDice.AddRange(diceTierDiceLists[i].diceList);
            }

            if (includeMods)
            {
                for (int i = 0; i < diceTierDiceListsMods.Length; i++)
                {
                    allDice.AddRange(diceTierDiceListsMods[i].diceList);
                }
            }

            return allDice;
        }

        /// <summary>
        /// Adds each mod die of this character to the mod list of its tier. Mod dice whose tier has
        /// no list (see ClearDiceTierDiceListsMods) are left out.
        /// </summary>
        public void PopulateDiceTierDiceListsMods(List<PlayerDice> diceMods)
        {
            for (int i = 0; i < diceMods.Count; i++)
            {
                if (diceMods[i].Character != Character)
                {
                    continue;
                }

                for (int j = 0; j < diceTierDiceListsMods.Length; j++)
                {
                    if (diceTierDiceListsMods[j].tier == diceMods[i].DiceTier)
                    {
                        diceTierDiceListsMods[j].diceList.Add(diceMods[i]);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// One empty mod list per tier, in the order of diceTiers.
        /// </summary>
        public void ClearDiceTierDiceListsMods(DiceTier[] diceTiers)
        {
            diceTierDiceListsMods = new DiceTierDiceList[diceTiers.Length];
            for (int i = 0; i < diceTiers.Length; i++)
            {
                diceTierDiceListsMods[i] = new DiceTierDiceList(diceTiers[i]);
            }
        }
    }
}
