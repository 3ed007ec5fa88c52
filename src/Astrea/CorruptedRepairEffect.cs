/*
 * A battle effect asset that rebuilds the missing minions of the corruption source and strengthens
 * the rebuilt side with CorruptedWelding. ActivateEffect queues CorruptedRepairCoroutine unless
 * three corrupted animals are active. That coroutine records which side is repaired, raises the
 * delay overrides, sends the minion list to be spawned, waits three frames and then queues
 * AddAugmentedWeldingCoroutine. The left and right counters are shared across activations, grow
 * with every repair of their side and are reset only in Initialize, so later repairs add larger
 * welding amounts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.Serialization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptedRepairEffect", menuName = "Data/Battle/Effects/Enemy/CorruptedRepair Effect")]
    public class CorruptedRepairEffect : Effect
    {
        [Header("Spawn Minion Action")] 
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private CorruptedWeldingEffect corruptedWeldingEffect;
        [SerializeField] private int corruptedWeldingEffectToAddAmount;

        /// <summary>
        /// Receives the complete list built in CorruptedRepairCoroutine, in a single raise.
        /// </summary>
        [SerializeField] private ListCorruptedAnimalDataEvent OnSpawnMinionsUsingMinionsListWithoutModifications;

        /// <summary>
        /// Both override events are raised with their paired float values right before the spawn
        /// event in CorruptedRepairCoroutine.
        /// </summary>
        [SerializeField] private FloatEvent OnOverrideSpawnMinionsFinalDelay;
        [SerializeField] private float overrideSpawnMinionsFinalDelay;
        
        [SerializeField] private FloatEvent OnOverrideSpawnMinionDelayWithVFX;
        [SerializeField] private float overrideSpawnMinionDelayWithVFX;
        
        [SerializeField] private GameObjectEvent OnSpawnMinionVFX;

        /// <summary>
        /// Running totals of welding granted to the left and right slots; each repair of a side
        /// adds corruptedWeldingEffectToAddAmount, and the field is kept out of the asset's saved
        /// data.
        /// </summary>
        [NonSerialized]
        private int timesRepairedMinionLeft;
        [NonSerialized]
        private int timesRepairedMinionRight;
        
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedAtTheStartOfEnemiesTurn(false),
                corruptedWeldingEffectToAddAmount);
        }
        
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            timesRepairedMinionLeft = 0;
            timesRepairedMinionRight = 0;
        }

        public override int ActivateEffect(int amount, UnityEngine.GameObject effectOwner)
        {
            // When three corrupted animals are active, nothing is queued and the amount passes
            // through unchanged.
            if (currentCorruptedAnimals.activeCorruptedAnimals.Count == 3)
            {
                return amount;
            }
            
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            // Queues the repair behind the current action and switches to the actions queue state
            // so the queue executes it.
            gameStateManager.ActionsQueueState.EnqueueAfterAction(CorruptedRepairCoroutine(effectOwner));
            gameStateManager.SetState(gameStateManager.ActionsQueueState);
            return amount;
        }

        private IEnumerator CorruptedRepairCoroutine(GameObject effectOwner)
        {
            bool addCorruptedWeldingToMinionLeft = false;
            bool addCorruptedWeldingToMinionRight = false;

            // With only one animal active, both sides are repaired; with amount 2, the second such
            // turn brings each counter to 4.
            if (currentCorruptedAnimals.activeCorruptedAnimals.Count == 1)
            {
                timesRepairedMinionLeft += corruptedWeldingEffectToAddAmount;
                addCorruptedWeldingToMinionLeft = true;
                timesRepairedMinionRight += corruptedWeldingEffectToAddAmount;
                addCorruptedWeldingToMinionRight = true;
            }
            else if (currentCorruptedAnimals.activeCorruptedAnimals.Count == 2)
            {
                // With two animals active, a non-source animal at slot 0 means the left side is
                // present, so the right side is repaired; otherwise the left side is.
                if (currentCorruptedAnimals.activeCorruptedAnimals[0] != currentCorruptedAnimals.GetCorruptionSource())
                {
                    timesRepairedMinionRight += corruptedWeldingEffectToAddAmount;
                    addCorruptedWeldingToMinionRight = true;
                }
                else
                {
                    timesRepairedMinionLeft += corruptedWeldingEffectToAddAmount;
                    addCorruptedWeldingToMinionLeft = true;
                }
            }
            
            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true, true);

            yield return new WaitForSeconds(1);
            
            OnOverrideSpawnMinionDelayWithVFX.Raise(overrideSpawnMinionDelayWithVFX);
            OnOverrideSpawnMinionsFinalDelay.Raise(overrideSpawnMinionsFinalDelay);
            List<CorruptedAnimalData> minionsToSpawn = new List<CorruptedAnimalData>();
            // Minion templates come from the corruption source's data, so the source must still be
            // active at this point.
            CorruptedAnimalData corruptedAnimalData = currentCorruptedAnimals.GetCorruptionSource().GetComponent<CorruptedAnimalCorruptionStats>().CorruptedAnimalData;

            // With the source alone, every minion entry is added MinionAmount times; entries A×2
            // and B×1 give [A, A, B].
            if (currentCorruptedAnimals.activeCorruptedAnimals.Count == 1)
            {
                for (int i = 0; i < corruptedAnimalData.Minions.Count; i++)
                {
                    for (int j = 0; j < corruptedAnimalData.Minions[i].MinionAmount; j++)
                    {
                        minionsToSpawn.Add(corruptedAnimalData.Minions[i].MinionData);
                    }
                }
            }
            else
            {
                // An entry is added once if any active non-source animal differs from it; the
                // break stops further adds. With the source and A alive and entries A and B, only
                // B is added.
                for (int i = 0; i < corruptedAnimalData.Minions.Count; i++)
                {
                    for (int j = 0; j < currentCorruptedAnimals.activeCorruptedAnimals.Count; j++)
                    {
                        CorruptedAnimalData activeCorruptedAnimal = currentCorruptedAnimals.activeCorruptedAnimals[j].GetComponent<CorruptedAnimalInitializer>().CorruptedAnimalData;
                        if (corruptedAnimalData.Minions[i].MinionData != activeCorruptedAnimal && !activeCorruptedAnimal.CorruptionSource)
                        {
                            minionsToSpawn.Add(corruptedAnimalData.Minions[i].MinionData);
                            break;
                        }
                    }
                }
            }
            
            if (IsVFXEnabled())
            {
                OnSpawnMinionVFX.Raise(VfxPrefab);
            }
            OnSpawnMinionsUsingMinionsListWithoutModifications.Raise(minionsToSpawn);
            // The welding step indexes activeCorruptedAnimals at 0 and 2, so it is queued only
            // after these frames, once the spawn event has been handled.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfterAction(AddAugmentedWeldingCoroutine(addCorruptedWeldingToMinionLeft, addCorruptedWeldingToMinionRight));
        }

        /// <summary>
        /// Welding is added with the accumulated totals, not the per-turn amount: with amount 2,
        /// the third repair of the left side adds 6.
        /// </summary>
        private IEnumerator AddAugmentedWeldingCoroutine(bool addCorruptedWeldingToMinionLeft, bool addCorruptedWeldingToMinionRight)
        {
            yield return new WaitForEndOfFrame();
            if (addCorruptedWeldingToMinionLeft)
            {
                currentCorruptedAnimals.activeCorruptedAnimals[0].GetComponent<UnitEffects>().AddEffect(this.corruptedWeldingEffect, this.timesRepairedMinionLeft, true, true);
            }

            if (addCorruptedWeldingToMinionRight)
            {
                // The right slot is index 2, so the list must hold three animals by the time this
                // runs.
                currentCorruptedAnimals.activeCorruptedAnimals[2].GetComponent<UnitEffects>().AddEffect(this.corruptedWeldingEffect, this.timesRepairedMinionRight, true, true);
            }
            
            // The one-second pause happens only when some welding was actually added.
            if (addCorruptedWeldingToMinionLeft || addCorruptedWeldingToMinionRight)
            {
                yield return new WaitForSeconds(1);
            }
        }
    }
}
