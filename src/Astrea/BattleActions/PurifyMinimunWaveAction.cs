/*
 * Two classes that share purify and wave logic. The base class holds the wave settings, the purify
 * action and ApplyWave, which adds waveAmountToApply of the wave effect to a target. The derived
 * class purifies the target and checks its wave stacks: at or above minimunWaveAmount it runs the
 * overridable MinimunWaveAction and spends waveCost stacks, otherwise it adds wave.
 * purifyAfterMinimunWaveAction sets whether that check runs before or after the purify. With VFX
 * and the delay flag on, the same sequence runs in a queued coroutine after vfxDelay.
 */
namespace Astrea.BattleActions
{
    using GalreNia;
    using NaughtyAttributes;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Used by Cellarius
    /// Purify and applies the extended action only if the target has the minimum
    /// wave amount. Then wave amount decreases and/or gets applied
    /// </summary>
    public class PurifyMinimunWaveAction : PurifyMinimunWaveBaseAction
    {
        [Header("PurifyMinimunWave")]
        [SerializeField, Tooltip("Order wether the purify or minimum wave action is casted first")] private bool purifyAfterMinimunWaveAction = default;

        [Header("VFX")]
        [SerializeField] private bool enableVFXDelay = default;
        [SerializeField, ShowIf("enableVFXDelay")] private float vfxDelay = default;

        public override void CastTargetAmount(
            GameObject target,
            int purifyAmount,
            GameObject source
        )
        {
            // The early return hands the whole sequence to the coroutine, so none of the immediate
            // steps below run.
            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled() && enableVFXDelay)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(CastTargetAmountVFXDelay(target, purifyAmount, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                return;
            }

            if (this.purifyAfterMinimunWaveAction)
            {
                this.TryTriggeringMinimumWaveAction(target, source);
            }

            this.SpawnVFX(this.GetVFXOwnerPosition(target), 3);
            if (this.IsVFXEnabled())
            {
                this.PlaySFX();
            }

            this.purifyAction.CastTargetAmount(target, purifyAmount, source);

            this.CheckCancelAutoOnDiceCastedOnRuneCasted(source);

            if (!this.purifyAfterMinimunWaveAction)
            {
                this.TryTriggeringMinimumWaveAction(target, source);
            }
        }

        private IEnumerator CastTargetAmountVFXDelay(GameObject target, int amount, GameObject source)
        {
            this.SpawnVFX(this.GetVFXOwnerPosition(target), 3);
            if (this.IsVFXEnabled())
            {
                this.PlaySFX();
            }

            yield return new WaitForSeconds(this.vfxDelay);

            if (this.purifyAfterMinimunWaveAction)
            {
                this.TryTriggeringMinimumWaveAction(target, source);
            }

            this.purifyAction.CastTargetAmount(target, amount, source);

            this.CheckCancelAutoOnDiceCastedOnRuneCasted(source);

            if (!this.purifyAfterMinimunWaveAction)
            {
                this.TryTriggeringMinimumWaveAction(target, source);
            }
        }

        private void TryTriggeringMinimumWaveAction(GameObject target, GameObject source)
        {
            // The stack count is read with false as the second argument, while TidalJetAction
            // passes true.
            UnitEffects unitEffects = target.GetComponent<UnitEffects>();
            if (unitEffects.IsEffectActiveGetAmount
            (
                this.waveEffect,
                false) >= this.minimunWaveAmount)
            {
                this.MinimunWaveAction(source);

                // A zero cost leaves the stacks untouched. Take minimunWaveAmount 3,
                // waveAmountToApply 1 and waveCost 3 on a target starting without wave: the target
                // gains a stack on each of the first three casts, and the fourth triggers and
                // spends all three.
                if (this.waveCost > 0)
                {

                    unitEffects.IsEffectActiveAndDecreaseEffect(
                            this.waveEffect,
                            this.waveCost,
                            true,
                            true);
                }
            }
            else
            {
                this.ApplyWave(target);
            }
        }
        /// <summary>
        /// Empty by default; subclasses override it to supply the triggered effect. It receives
        /// only the source, not the target.
        /// </summary>
        public virtual void MinimunWaveAction(GameObject source) { }
    }

    //This is a template class, please don't add this to unity
    public class PurifyMinimunWaveBaseAction : BattleAction
    {
        [Header("Wave Effect")]
        [SerializeField] protected AreaPurifyCorruptEffect waveEffect = default;
        [SerializeField] private DefaultEffectAction waveEffectAction = default;
        /// <summary>
        /// Protected so subclasses can compare target stacks against it directly.
        /// </summary>
        [SerializeField] protected int minimunWaveAmount = default;
        [SerializeField] private int waveAmountToApply = default;
        [SerializeField] protected int waveCost = default;

        [Header("Purify Action")]
        [SerializeField] protected PurifyAction purifyAction = default;

        public AreaPurifyCorruptEffect WaveEffect { get => this.waveEffect; }
        public DefaultEffectAction WaveEffectAction { get => this.waveEffectAction; }
        public int MinimunWaveAmount { get => this.minimunWaveAmount; }
        public int WaveAmountToApply { get => this.waveAmountToApply; }
        public int WaveCost { get => this.waveCost; }
        public PurifyAction PurifyAction { get => this.purifyAction; }

        protected void ApplyWave(GameObject target)
        {
            // Adds waveAmountToApply of the wave effect however many stacks the target already
            // has.
            target.GetComponent<UnitEffects>().AddEffect(
                this.waveEffect,
                this.waveAmountToApply,
                true,
                true,
                null,
                true,
                -1
            );
        }
    }
}
