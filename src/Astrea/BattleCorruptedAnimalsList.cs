/*
 * Stores a list of battle enemy packages and looks one up by name.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleCorruptedAnimalsList", menuName = "Data/Battle/Corrupted Animals/BattleCorruptedAnimals List")]
    public class BattleCorruptedAnimalsList : ScriptableObject
    {
        #region Fields
        [Header("Corrupted Animals")]
        [SerializeField] private List<BattleCorruptedAnimals> enemiesPackages = new List<BattleCorruptedAnimals>();

        #endregion

        #region Properties
        public List<BattleCorruptedAnimals> EnemiesPackages { get => enemiesPackages; }
        #endregion

        #region Methods
        public BattleCorruptedAnimals GetEnemyPackage(string enemyPackageName)
        {
            // The query has its spaces stripped and is lowercased, then compared with each asset's
            // lowercased name, so "Forest Pack" becomes "forestpack" and matches an asset named
            // ForestPack. The first match wins. With no match an error is logged and null is
            // returned, so callers must handle null.
            string enemyPackageNameCorrected = enemyPackageName.Replace(" ", "").ToLower();

            for (int i = 0; i < enemiesPackages.Count; i++)
            {
                if(enemyPackageNameCorrected == enemiesPackages[i].name.ToLower())
                {
                    return enemiesPackages[i];
                }
            }
            Debug.LogError("Enemy Package: " + enemyPackageName + " not found. Searching Name: " + enemyPackageNameCorrected);
            return null;
        }
        #endregion
    }
}
