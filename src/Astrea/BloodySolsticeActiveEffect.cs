/*
 * Runs the Bloody Solstice resolution as a coroutine that is queued to run after the current
 * action. The coroutine takes the owner's VFX instance out of the VFX handler's list and hands it
 * to the pool handler. It then checks whether the soul heat counter misses the effect amount while
 * an enemy is still active. On a miss it raises the lose-heart event; otherwise it quietly
 * disables the VFX. Each branch waits a different length of time, and the effect is removed from
 * the owner only at the very end. OnRemoveEffectEndOfBattle does the same VFX teardown without any
 * of the checks.
 */
using System.Collections;
using FMODUnity;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BloodySolsticeActiveEffect", menuName = "Data/Battle/Effects/Sothis/BloodySolsticeActive Effect")]
    public class BloodySolsticeActiveEffect : Effect
    {
        [Header("Soul Heat")]
        [SerializeField] private VoidEvent OnPlayerLoseHeart;
        [SerializeField] private SoulHeat soulHeat;
        [SerializeField] private FloatReference delayToUpdateCorruptionMeterFloatReference;
        [SerializeField] private FloatReference loseHeartLoseGameVFXDelayFloatReference;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        /// <summary>
        /// Does no battle work itself: it queues the coroutine after the current action and
        /// switches to the actions queue state so the queue runs it, then returns 0.
        /// </summary>
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            var gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            gameStateManager.ActionsQueueState.EnqueueAfterAction(BloodySolsticeCoroutine(effectAmount, effectOwner));
            gameStateManager.SetState(gameStateManager.ActionsQueueState);
            return 0;
        }
        private IEnumerator BloodySolsticeCoroutine(int effectAmount, GameObject effectOwner)
        {
            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true, true);
            GameObject vfx = null;
            if (IsVFXEnabled())
            {
                // The holder is taken out of the list here, so a later call for this owner and
                // effect, such as the end-of-battle cleanup, no longer finds it; vfx is still used
                // below after being handed to the pool.
                var vfxHolder = ReferenceSingleton<VFXHandler>.Instance.GetVFXInstanceFromVFXHoldersAndRemoveItFromList(effectOwner, this);
                if (vfxHolder != null)
                {
                    vfx = vfxHolder.VFXInstance;
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfx, 4);
                }
            }
            // If == false -> player successfully activated the last Bloody Solstice effect
            // If == true -> player didn't have the required heats -> player will lose a health
            var soulHeatRequirementNotMatch = soulHeat.SoulHeatCounter != effectAmount && currentCorruptedAnimals.IsAnyEnemyActive();
            if (soulHeatRequirementNotMatch)
            {
                if (IsVFXEnabled())
                {
                    // On a miss, emission stops before the longer 1.5 second wait; on success the
                    // wait is only 0.5 seconds and emission stops later, together with the Disable
                    // trigger.
                    vfx.GetComponent<ParticleEmissionController>().SetActive(false);
                }
                yield return new WaitForSeconds(1.5f);
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
            }
            
            if (soulHeatRequirementNotMatch)
            {
                PlayEffectActivationSFX();
            }
            
            // The lose-heart event is raised whether or not VFX are enabled; only the animator
            // trigger depends on the VFX setting.
            if (IsVFXEnabled())
            {
                var animatorParameterName = "";
                if (soulHeatRequirementNotMatch)
                {
                    OnPlayerLoseHeart.Raise();
                    animatorParameterName = "LoseHeart";
                }
                else
                {
                    vfx.GetComponent<ParticleEmissionController>().SetActive(false);
                    animatorParameterName = "Disable";
                }
                vfx.GetComponentInChildren<Animator>().SetTrigger(animatorParameterName);
            }
            else
            {
                if (soulHeatRequirementNotMatch)
                {
                    OnPlayerLoseHeart.Raise();
                }
            }            
            // Wait till corruption meter finish the flashing effect, then wait until health bar finish the flashing effect
            if (soulHeatRequirementNotMatch)
            {
                // On a miss, the wait is the sum of both configured delays, for example 0.8 + 1.2
                // = 2.0 seconds, so both flashing effects can finish.
                yield return new WaitForSeconds(delayToUpdateCorruptionMeterFloatReference.Value + loseHeartLoseGameVFXDelayFloatReference.Value);
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
            }
            // Removal comes after every wait, so the effect stays on the owner until the whole
            // sequence has played out.
            effectOwner.GetComponent<UnitEffects>().IsEffectActiveRemoveEffect(this, false);
        }
        /// <summary>
        /// Runs when a battle ends: if a VFX holder is still listed, it stops emission, fires
        /// Disable and hands the instance to the pool; if no holder is listed, nothing happens.
        /// </summary>
        public override void OnRemoveEffectEndOfBattle(int effectAmount, GameObject effectOwner)
        {
            var vfxHolder = ReferenceSingleton<VFXHandler>.Instance.GetVFXInstanceFromVFXHoldersAndRemoveItFromList(effectOwner, this);
            if (vfxHolder != null)
            {
                var vfx = vfxHolder.VFXInstance;
                vfx.GetComponent<ParticleEmissionController>().SetActive(false);
                vfx.GetComponentInChildren<Animator>().SetTrigger("Disable");
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfx, 4);
            }
        }
    }
}
