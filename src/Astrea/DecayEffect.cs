/*
 * At the start of its owner's turn, the effect queues a coroutine. The coroutine plays the SFX and
 * VFX, waits 0.3 s, adds effectAmount to the owner as over-corruption, flags the effect, and waits
 * another 0.6 s before the queue moves on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DecayEffect", menuName = "Data/Battle/Effects/Enemy/Decay Effect")]
    public class DecayEffect : Effect
    {
        protected override string GetLocalizedDescription()
        {
            return localizationManager.GetLocalizedAtTheStartOfItsTurn() + base.GetLocalizedDescription();    
        }
        public override int ActivateEffect(int effectAmount, UnityEngine.GameObject effectOwner)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(DecayCoroutine(effectAmount, effectOwner));
            // Switches to the actions queue state so the coroutine just enqueued runs; the amount
            // is returned unchanged.
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
            return effectAmount;
        }

        private IEnumerator DecayCoroutine(int effectAmount, UnityEngine.GameObject effectOwner)
        {
            PlayEffectActivationSFX();
            SpawnVFX(effectOwner.transform.position, 2);
            yield return new WaitForSeconds(0.3f);
            effectOwner.GetComponent<CorruptedAnimalCorruptionStats>().ModifyOverCorruption(effectAmount);
            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true, true);
            yield return new WaitForSeconds(0.6f);
        }
    }
}
