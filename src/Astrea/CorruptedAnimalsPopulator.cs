using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Answers OnPopulateEnemies: one enemy object per animal of the current battle, placed on the
    /// enemy positions in order, listed as active and initialized from its data. The list is
    /// filled before the event returns, since its raisers read it right after.
    /// </summary>
    public class CorruptedAnimalsPopulator : MonoBehaviour
    {
        [Header("Battle")]
        [SerializeField] private BattleCorruptedAnimals currentBattleCorruptedAnimals;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("Enemies")]
        [SerializeField] private GameObject corruptedAnimalPrefab;
        [SerializeField] private Transform[] enemyPositions;

        public void OnPopulateEnemies()
        {
            currentCorruptedAnimals.StoreAllCorruptedAnimals();

            CorruptedAnimalData[] corruptedAnimals = currentBattleCorruptedAnimals.CorruptedAnimals;
            for (int i = 0; i < corruptedAnimals.Length; i++)
            {
                // With more enemies than positions the last position is shared.
                Transform position = enemyPositions[Mathf.Min(i, enemyPositions.Length - 1)];
                GameObject corruptedAnimal = Instantiate(corruptedAnimalPrefab, position.position, Quaternion.identity);
                corruptedAnimal.name = corruptedAnimals[i].CorruptedAnimalName;

                currentCorruptedAnimals.activeCorruptedAnimals.Add(corruptedAnimal);
                corruptedAnimal.GetComponent<CorruptedAnimalInitializer>().Initialize(corruptedAnimals[i], true);
            }
        }
    }
}
