/*
 * Checks the target's wave stacks when cast. At or above minimunWaveAmount, it schedules purified
 * lightning on the target, run purifiedLightningTimesAmount + 1 times at the purify amount, and
 * spends waveCost stacks. Below the threshold, it adds wave, purifies directly and runs the
 * auto-cancel check. The two branches exclude each other, so the threshold branch does no direct
 * purify here.
 */
namespace Astrea.BattleActions
{
    using GalreNia;
    using UnityEngine;

    [CreateAssetMenu(fileName = "TidalJetAction", menuName = "Data/Battle/Battle Actions/Cellarius/ExtraPurify Action")]
    /// <summary>
    /// Used by Cellarius
    /// Purify and applies the extended action only if the target has the minimum
    /// wave amount. Then wave amount decreases and/or gets applied
    /// </summary>
    public class TidalJetAction : PurifyMinimunWaveBaseAction
    {
        [SerializeField] private PurifiedLightningAction purifiedLightningAction = default;
        [SerializeField] private int purifiedLightningTimesAmount = default;

        public int PurifiedLightningTimesAmount { get => this.purifiedLightningTimesAmount; }

        public override void CastTargetAmount(
            GameObject target,
            int purifyAmount,
            GameObject source
        )
        {
            UnitEffects unitEffects = target.GetComponent<UnitEffects>();
            if (unitEffects.IsEffectActiveGetAmount(
                this.waveEffect,
                true) >= this.minimunWaveAmount)
            {
                // The lightning waits two frames past FramesToWaitToUpdateCorruption, but the wave
                // cost below is spent at once, so the stacks drop before the lightning fires.
                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 
                    ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 2,
                    () =>
                    {
                        // For example, purifiedLightningTimesAmount 2 passes 3 here.
                        this.purifiedLightningAction.SingleTargetCastDefault(
                            target,
                            this.purifiedLightningTimesAmount + 1,
                            purifyAmount,
                            source,
                            null
                        );
                    }
                );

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
                // In this branch, wave is added before the purify.
                this.ApplyWave(target);

                this.purifyAction.CastTargetAmount(target, purifyAmount, source);

                this.CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            }
        }
    }
}
