/*
 * Groups activations together. The first activation queues one coroutine, and later activations
 * only raise timesAmount until that coroutine runs. The coroutine purifies a random active
 * corrupted enemy once per counted activation, each time by the effect amount, and then resets the
 * counter so the next activation queues again.
 */
using System;
using System.Collections;
using Astrea.BattleActions;
using GalreNia;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SoulStigmaEffect", menuName = "Data/Battle/Effects/Sothis/SoulStigma Effect")]
    public class SoulStigmaEffect : Effect
    {
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        /// <summary>
        /// The number of activations waiting to be purified; it is zero when Initialize runs and
        /// when each coroutine finishes.
        /// </summary>
        [NonSerialized]
        private int timesAmount;
        [SerializeField] private PurifyAction purifyAction;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // A NO_VALUE amount tells the times text that there is no concrete count.
            var effectAmountTimeString = localizationManager.GetLocalizedWhereXTimes(StringExtensions.RemoveLast(purifyAction.GetActionDescription(amount)), amount == EffectsValues.NO_VALUE, "", true);
            return Smart.Format(GetLocalizedDescription(), effectAmountTimeString) + AppendedDescription();
        }


        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            timesAmount = 0;
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // Example: three activations before the queue reaches the coroutine give one
            // coroutine, a timesAmount of 3 and three purifies, because the loop reads the counter
            // when it runs.
            if (timesAmount == 0)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(SoulStigmaCoroutine(effectAmount, effectOwner));
                ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
            }
            timesAmount++;
            return effectAmount;
        }

        private IEnumerator SoulStigmaCoroutine(int effectAmount, GameObject effectOwner)
        {
            yield return new WaitForSeconds(0.1f);
            // With no corrupted enemy active, nothing is purified, but the counter is still reset
            // at the end.
            if (currentCorruptedAnimals.activeCorruptedAnimals.Count > 0)
            {
                effectOwner.GetComponent<PlayerEffects>().IsEffectActive(this, true, true);
                yield return new WaitForSeconds(0.3f);
                
                for (var i = 0; i < timesAmount; i++)
                {
                    // The list is checked again on each pass, because purifying can shrink it; a
                    // pass with no enemy left does nothing.
                    if (currentCorruptedAnimals.activeCorruptedAnimals.Count > 0)
                    {
                        var corruptedEnemy = currentCorruptedAnimals.activeCorruptedAnimals.PickRandom(true);
                        var corruptionStats = corruptedEnemy.GetComponent<CorruptionStats>();
                        SpawnSecondVFX(GetVFXOwnerPosition(corruptedEnemy), 3f);
                        PlayEffectActivationSFX();
                        corruptionStats.Purify(effectAmount);
                        
                        // The pause comes only between purifies, so nothing is added after the
                        // last one.
                        if (i < timesAmount - 1)
                        {
                            yield return new WaitForSeconds(0.3f);
                        }
                    }
                }
            }
            timesAmount = 0;
        }
    }
}
