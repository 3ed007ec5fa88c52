/*
 * Spawns minions for whichever corrupted animal the shared tracker reports as the corruption
 * source. The source's minion table is flattened into a list that repeats each minion's data
 * MinionAmount times, and listeners receive that list through an event. When VFX is enabled,
 * another event carrying the VFX prefab is raised first.
 */
using System.Collections.Generic;
using GalreNia.Events;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "CreateAnomalyAction", menuName = "Data/Battle/Battle Actions/Enemy/CreateAnomaly Action")]
    public class CreateAnomalyAction : BattleAction
    {
        [Header("Create Anomaly")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private ListCorruptedAnimalDataEvent OnSpawnMinions;
        [SerializeField] private GameObjectEvent OnSpawnMinionVFX;
        
        public override void Cast(GameObject source)
        {
            List<CorruptedAnimalData> minionsToSpawn = new List<CorruptedAnimalData>();

            CorruptedAnimalData currentCorruptedAnimalData = currentCorruptedAnimals.GetCorruptionSource().
                GetComponent<CorruptedAnimalCorruptionStats>().CorruptedAnimalData;

            // For example, entries (A, 2) and (B, 1) yield [A, A, B]; an entry with an amount of
            // zero or less adds nothing.
            for (int i = 0; i < currentCorruptedAnimalData.Minions.Count; i++)
            {
                for (int j = 0; j < currentCorruptedAnimalData.Minions[i].MinionAmount; j++)
                {
                    minionsToSpawn.Add(currentCorruptedAnimalData.Minions[i].MinionData);
                }
            }
            
            if (IsVFXEnabled())
            {
                OnSpawnMinionVFX.Raise(this.BaseBattleActionData.VfxPrefab);
            }
            OnSpawnMinions.Raise(minionsToSpawn);
        }
    }
}
