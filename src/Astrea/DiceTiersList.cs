/*
 * An asset listing the dice tiers, with a lookup of a tier by its asset name.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DiceTiersList", menuName = "Data/Battle/Dice System/Dice Tier List")]
    public class DiceTiersList : ScriptableObject
    {
        [Header("Tiers")]
        public DiceTier[] diceTiers;

        /// <summary>
        /// Does a linear, case-sensitive match on the Unity object name, not on diceTierID. The
        /// first match wins, and a miss logs an error and returns null.
        /// </summary>
        public DiceTier GetDiceTier(string diceTierName)
        {
            for (int i = 0; i < diceTiers.Length; i++)
            {
                if (diceTiers[i].name == diceTierName)
                {
                    return diceTiers[i];
                }
            }
            Debug.LogError("DiceTier: " + diceTierName + "not found");
            return null;
        }
    }
}
