/*
 * Single-target purify scaled by soul heat: the counter is the soul-heat counter times half the
 * inherited effect-stack counter, rounded up. With VFX enabled, CastTarget enqueues a coroutine
 * that flies a pooled fire-trail VFX from the source to the target along the configured curves,
 * then spawns the second VFX and applies the purify; without VFX it purifies at once. Either way
 * BeforePurify runs first, and the purify, the auto-cancel check and AfterPurify follow in that
 * order.
 */
using GalreNia;
using System.Collections;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "FieryProjectionAction", menuName = "Data/Battle/Battle Actions/Sothis/FieryProjection Action")]
    public class FieryProjectionAction : PurifyEffectAmountAction
    {
        [Header("Soul Heat")]
        [SerializeField] SoulHeat soulHeat;

        [Header("VFX Animation")]
        [SerializeField] AnimationCurve fireTrailAnimationCurve;
        [SerializeField] AnimationCurve fireTrailAnimationHeightCurve;
        [SerializeField] float fireTrailAnimationHeight;

        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            // Example: soul heat 3 and an effect stack of 5 give 3 * ceil(2.5) = 9; dividing by 2f
            // keeps the half before rounding up.
            return soulHeat.SoulHeatCounter * Mathf.CeilToInt(base.PurifyCounter(checkConditionToBeCastedOrPreview) / 2f);
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
            {
                // Amount 0 makes PurifyAmount use the fixed multiplier if one is set; otherwise
                // the counter adds nothing and only the base purify remains.
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(CastTargetAmountVFXDelay(target, 0, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            else
            {
                BeforePurify(source);

                DefaultSingleTargetCast(target, 0, source);
            }
        }

        /// <summary>
        /// Runs whenever VFX is enabled, whatever enableVFXDelay says; here vfxDelay is the flight
        /// time of the trail.
        /// </summary>
        IEnumerator CastTargetAmountVFXDelay(GameObject target, int amount, GameObject source)
        {
            BeforePurify(source);

            PlaySFX();

            GameObject trailVFX = GetVFX(GetVFXOwnerPosition(source));
            ParticleEmissionController particleEmissionController = trailVFX.GetComponent<ParticleEmissionController>();
            particleEmissionController.SetActive(true);

            // Both ends are captured once, so the lerp always runs between fixed points while the
            // trail moves.
            Vector3 startPosition = trailVFX.transform.position;
            Vector3 targetPosition = GetVFXOwnerPosition(target);

            // v drives the straight-line lerp from start to target, while the height curve
            // evaluated at t, scaled by fireTrailAnimationHeight, lifts the trail into an arc.
            yield return ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(
                CoroutineUtility.CurveRoutine(vfxDelay, fireTrailAnimationCurve,
                (t, v) => trailVFX.transform.position = Vector3.Lerp(startPosition, targetPosition, v)
                + Vector3.up * fireTrailAnimationHeight * fireTrailAnimationHeightCurve.Evaluate(t)));

            // Emission is stopped before the trail goes back to the pool.
            particleEmissionController.SetActive(false);
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(trailVFX, 3f);

            SpawnSecondVFX(GetVFXOwnerPosition(target), 3f);

            DefaultSingleTargetCast(target, amount, source);
        }

        /// <summary>
        /// Private copy of the base helper, needed because the base version is private; AfterPurify
        /// runs after the purify so effect changes made there do not alter the amount just dealt.
        /// </summary>
        void DefaultSingleTargetCast(GameObject target, int amount, GameObject source)
        {
            purifyCorruptAction.CastTargetAmount(target, PurifyAmount(amount), source);
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            AfterPurify(source);
        }
    }
}
