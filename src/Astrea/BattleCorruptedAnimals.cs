/*
 * Holds the enemy list for one battle or, when Package is set, a reference to another such asset;
 * the inspector shows only the field that applies. The three queries scan CorruptedAnimals and
 * return true at the first entry that has the flag asked for, and false for an empty array. They
 * read only this asset's own array and never follow the package reference.
 */
using UnityEngine;
using NaughtyAttributes;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleCorruptedAnimals", menuName = "Data/Battle/Corrupted Animals/Battle Corrupted Animals")]
    public class BattleCorruptedAnimals : ScriptableObject
    {
        #region Fields
        [Header("Corrupted Animals")]
        public bool Package;
        [HideIf(nameof(Package))]
        public CorruptedAnimalData[] CorruptedAnimals;
        [ShowIf(nameof(Package))]
        public BattleCorruptedAnimals battleCorruptedAnimalsPackage;

        [Header("Debug")]
        public bool DebugBattle = false;
        #endregion

        #region Methods
        public bool IsCorruptionSourceBattle()
        {
            for (int i = 0; i < CorruptedAnimals.Length; i++)
            {
                if (CorruptedAnimals[i].CorruptionSource) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Both flags must be set on the same entry. One entry with only CorruptionSource and
        /// another with only IgnoreCorruptionSourcePositioning gives false.
        /// </summary>
        public bool IsCorruptionSourceBattleIgnoreCorruptionSourcePositioning()
        {
            for (int i = 0; i < CorruptedAnimals.Length; i++)
            {
                if (CorruptedAnimals[i].CorruptionSource && CorruptedAnimals[i].IgnoreCorruptionSourcePositioning)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsAlwaysSpawnInTheMiddleBattle()
        {
            for (int i = 0; i < CorruptedAnimals.Length; i++)
            {
                if (CorruptedAnimals[i].AlwaysSpawnInTheMiddle)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
