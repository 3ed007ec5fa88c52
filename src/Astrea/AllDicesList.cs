using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Every die of the game, plus the dice that mods create at runtime. Lookups search the assets
    /// first and then the mod dice.
    /// </summary>
    [CreateAssetMenu(fileName = "AllDicesList", menuName = "Data/Battle/Dice System/All Dices List")]
    public class AllDicesList : DicesList
    {
        /// <summary>
        /// Filled by DiceModificationMod each time mods load; never saved in the asset.
        /// </summary>
        [System.NonSerialized]
        public List<Dice> DiceMods = new List<Dice>();

        public override Dice GetDice(string name)
        {
            string transformedName = ReplaceDiceNameTransformed(name);

            for (int i = 0; i < dice.Count; i++)
            {
                if (transformedName == dice[i].name.ToLower())
                {
                    return dice[i];
                }
            }

            for (int i = 0; i < DiceMods.Count; i++)
            {
                if (transformedName == DiceMods[i].name.ToLower())
                {
                    return DiceMods[i];
                }
            }

            Debug.LogWarning("No dice with name:" + transformedName + " found");
            return null;
        }
    }
}
