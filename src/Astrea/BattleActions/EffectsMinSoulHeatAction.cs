/*
 * Applies a configured effect action to a target through either cast path. Each path first calls
 * the distortion-hieroglyph check with the minimum soul heat to use. When resetSoulHeatAfterUse is
 * set, soul heat is reset seven frames after the cast.
 */
using GalreNia;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "EffectsMinSoulHeatAction", menuName = "Data/Battle/Battle Actions/Sothis/EffectsMinSoulHeat Action")]
    public class EffectsMinSoulHeatAction : MinimumSoulHeatAction
    {
        [Header("Purify Action")]
        [SerializeField] private BattleAction effectBattleAction;

        #region Battle

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // Runs with MinSoulHeatToUse before the effect is cast, in both overrides.
            IsDistortionHieroglyphActiveDecreaseEffect(MinSoulHeatToUse);
            effectBattleAction.CastTargetAmount(target, amount, source);
            if (resetSoulHeatAfterUse)
            {
                // Deferring the reset by seven frames leaves soul heat unchanged while the effect
                // just cast, and anything it schedules within those frames, runs.
                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 7, new UnityAction(() =>
                {
                    soulHeat.ResetSoulHeat(false, false);
                }));
            }
        }

        /// <summary>
        /// Same order as the amount overload, but casts the effect without an amount.
        /// </summary>
        public override void CastTarget(GameObject target, GameObject source)
        {
            IsDistortionHieroglyphActiveDecreaseEffect(MinSoulHeatToUse);
            effectBattleAction.CastTarget(target, source);
            if (resetSoulHeatAfterUse)
            {
                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 7, new UnityAction(() =>
                {
                    soulHeat.ResetSoulHeat(false, false);
                }));
            }
        }

        #endregion
    }
}
