/*
 * Watches the owner's corruption at each activation. At or below half of max (rounded up), it
 * queues a routine that runs only if the effect is still present and the owner isn't defeated. The
 * routine plays SFX and a held VFX with screen and enemy shake, clears that VFX if the protection
 * effect is active, casts doom on the owner for the stack amount and removes itself. Above half
 * but at or below two-thirds of max, it only blinks as a warning. The VFX is registered with
 * VFXHandler so it can be found and pooled later.
 */
using Astrea.BattleActions;
using DG.Tweening;
using GalreNia;
using GalreNia.Events;
using System.Collections;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "OutbreakEffect", menuName = "Data/Battle/Effects/Enemy/Outbreak Effect")]
    public class OutbreakEffect : Effect
    {
        [Header("Outbreak Effect")]
        [SerializeField]
        private DefaultEffectAction doomAction;
        [SerializeField]
        private float delayToDoom;
        [SerializeField]
        private Effect protectionEffect;
        [Header("Screen Shake")]
        [SerializeField]
        private FloatFloatEvent OnScreenShake;
        [SerializeField]
        private float screenShakeDuration;
        [SerializeField]
        private float screenShakePower;
        [Header("Enemy Shake")]
        [SerializeField]
        private float enemyShakeDuration;
        [SerializeField]
        private float enemyShakePower;
        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            // Without an owner the threshold shows as 0.
            int doomThreshold = 0;
            if (effectOwner != null)
            {
                CorruptionStats corruptionStats = effectOwner.GetComponent<CorruptionStats>();
                doomThreshold = GetEffectOwnerHalfMaxCorruption(corruptionStats);
            }
            // Placeholders: {0} is the corruption threshold and {1} is the doom effect received
            // for the stack amount.
            return Smart.Format(GetLocalizedDescription(), doomThreshold, 
                localizationManager.GetLocalizedEnemyEffectOwnerReceiveEffectFormatted(doomAction.Effect, amount));
        }
        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            CorruptionStats corruptionStats = effectOwner.GetComponent<CorruptionStats>();
            // For example, max 15 gives ceil(7.5) = 8, so corruption 8 or lower triggers the doom
            // routine.
            if (corruptionStats.CurrentCorruption <= GetEffectOwnerHalfMaxCorruption(corruptionStats))
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(ApplyEmpower(effectOwner, amount));
                ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState, false, false);
            }
            else if (corruptionStats.CurrentCorruption <= Mathf.CeilToInt(corruptionStats.MaxCorruption / 3f * 2f))
            {
                effectOwner.GetComponent<UnitEffects>().IsEffectActiveGetEffectInstance(this).PlayBlinkingFeedback();
            }
            return amount;
        }

        private int GetEffectOwnerHalfMaxCorruption(CorruptionStats corruptionStats)
        {
            return Mathf.CeilToInt(corruptionStats.MaxCorruption / 2f);
        }

        private IEnumerator ApplyEmpower(GameObject effectOwner, int amount)
        {
            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
            // Checked again because the effect may have been removed while the routine waited in
            // the queue.
            if (unitEffects.IsEffectActive(this))
            {
                yield return new WaitForSeconds(0.2f);
                // A defeated owner gets no doom; the effect then stays in place.
                if(!effectOwner.GetComponent<CorruptionStats>().IsDefeated())
                {
                    unitEffects.IsEffectActive(this, true, true);
                    if (IsVFXEnabled())
                    {
                        PlayEffectActivationSFX();
                        GameObject vfxGameObject = GetVFX(GetVFXOwnerPosition(effectOwner));
                        // The VFX is kept active and registered under this owner and effect so the
                        // protection branch below can find it.
                        ReferenceSingleton<VFXHandler>.Instance.AddToVFXHolders(new VFXHolder(effectOwner, this, vfxGameObject));
                        vfxGameObject.GetComponent<ParticleEmissionController>().SetActive(true);
                        OnScreenShake.Raise(screenShakePower, screenShakeDuration);
                        CoroutineUtility.ShakeRoutine(ReferenceSingleton<CoroutineHandler>.Instance, effectOwner.GetComponent<SpriteControl>().SkeletonTransform, enemyShakeDuration, enemyShakePower);
                        // The wait before doom is configurable only on the VFX path; without VFX
                        // it is a fixed 0.4 seconds.
                        yield return new WaitForSeconds(delayToDoom);
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.4f);
                    }

                    // When protection is active, the registered VFX is taken from the list, its
                    // emission is switched off, and it is returned to the pool after 2 seconds.
                    if (unitEffects.IsEffectActive(protectionEffect))
                    {
                        VFXHolder vfxHolder = ReferenceSingleton<VFXHandler>.Instance.GetVFXInstanceFromVFXHoldersAndRemoveItFromList(effectOwner, this);
                        if (vfxHolder != null)
                        {
                            GameObject vfxInstance = vfxHolder.VFXInstance;
                            vfxInstance.GetComponent<ParticleEmissionController>().SetActive(false);
                            ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfxInstance, 2f);
                        }
                    }
                    // Doom uses the effect's stack amount, and the effect is then removed so each
                    // outbreak fires only once.
                    doomAction.CastTargetAmount(effectOwner, amount);
                    unitEffects.RemoveEffect(this);
                    yield return new WaitForSeconds(0.2f);
                }
            }
        }
    }
}
