/*
 * Queues a coroutine that corrupts the effect's owner and then spends one stack. Activation leaves
 * the stack count unchanged; the decrease happens inside the coroutine. The coroutine does nothing
 * at all while no corrupted enemy is active. Its waits are timed around the VFX and the
 * corruption, so they must stay in order.
 */
using System.Collections;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RuinEffect", menuName = "Data/Battle/Effects/Enemy/Ruin Effect")]
    public class RuinEffect : Effect
    {
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        /// <summary>
        /// The text is built in three parts: a start-of-turn condition, a receive sentence with its
        /// last character removed, and a clause for decreasing by one.
        /// </summary>
        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            var condition = localizationManager.GetLocalizedAtTheStartOfItsTurn(false);
            var effectString = localizationManager.GetLocalizedEffectOwnerReceiveFormatted(false, amount);
            return localizationManager.GetLocalizedConditionActivationThenDecreaseFormatFormatted(condition, effectString.RemoveLast(), this, 1);
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // The coroutine goes into the queue slot named by this call, and the state switches to
            // the actions queue so the slot is processed.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueNefariousPulseDischargeRuinAction(RuinCoroutine(effectAmount, effectOwner));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
            return effectAmount;
        }

        private IEnumerator RuinCoroutine(int effectAmount, GameObject effectOwner)
        {
            // If no enemy is active when the coroutine runs, the owner is not corrupted and the
            // stack is not spent.
            if (currentCorruptedAnimals.IsAnyEnemyActive())
            {
                var unitEffects = effectOwner.GetComponent<UnitEffects>();
                unitEffects.IsEffectActive(this, true, true);
        
                // The VFX is spawned even when the SFX is skipped; the sound plays only when VFX
                // are enabled.
                SpawnVFX(GetVFXOwnerPosition(effectOwner), 3f);
                if (IsVFXEnabled())
                {
                    PlayEffectActivationSFX();
                }
        
                // The timing totals 1.6 seconds: 0.7 before the corruption, 0.3 before the
                // one-stack decrease and 0.6 after it.
                yield return new WaitForSeconds(0.7f);
                // The owner is corrupted by the full stack amount, so 4 stacks corrupt by 4 before
                // dropping to 3.
                effectOwner.GetComponent<CorruptionStats>().Corrupt(effectAmount);
                yield return new WaitForSeconds(0.3f);
                unitEffects.IsEffectActiveAndDecreaseEffect(this, 1, true, true);
                yield return new WaitForSeconds(0.6f);
            }
        }
    }
}
