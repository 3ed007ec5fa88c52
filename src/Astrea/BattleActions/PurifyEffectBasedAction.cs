/*
 * Purifies a target by a base amount plus an amount scaled by the stacks of a chosen effect on it.
 * The stack count is divided by effectAmountDivider, rounded up and multiplied by the cast amount.
 * If that result is zero and basePurifyAmountIsAmount is set, the cast amount is used instead. The
 * total is purified either at once with effects and sound, or through a queued coroutine that
 * waits vfxDelay first.
 */
namespace Astrea.BattleActions
{
    using NaughtyAttributes;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    [CreateAssetMenu(fileName = "PurifyEffectBasedAction", menuName = "Data/Battle/Battle Actions/Cellarius/PurifyEffectBased Action")]
    /// <summary>
    /// Used by Cellarius
    /// Purifies the target by an amount based on the stacks of the effect on it
    /// </summary>
    public class PurifyEffectBasedAction : BattleAction
    {
        [Header("Effect")]
        [SerializeField] private Effect effect;
        /// <summary>
        /// Divides the effect's stack count; the default of 1 leaves the stack count unchanged.
        /// </summary>
        [SerializeField] private int effectAmountDivider = 1;

        [Header("Purify Action")]
        [SerializeField] private PurifyAction purifyAction;
        [SerializeField] private int basePurifyAmount;
        /// <summary>
        /// When set, a target without the effect is still purified by the cast amount on top of the
        /// base.
        /// </summary>
        [SerializeField] private bool basePurifyAmountIsAmount;

        [SerializeField, ShowIf("enableCurrentCorruptedAnimals")] private CurrentCorruptedAnimals currentCorruptedAnimals;
        /// <summary>
        /// Only controls whether currentCorruptedAnimals is shown in the inspector.
        /// </summary>
        [SerializeField] private bool enableCurrentCorruptedAnimals = true;

        [Header("VFX")]
        [SerializeField] private bool enableVFXDelay = default;
        [SerializeField, ShowIf("enableVFXDelay")] private float vfxDelay = default;

        public PurifyAction PurifyAction { get => this.purifyAction; }
        public int BasePurifyAmount { get => this.basePurifyAmount; }

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // A positive base amount makes the action castable regardless of effects; otherwise
            // some enemy must carry the effect.
            if (this.basePurifyAmount > 0)
            {
                return true;
            }

            return this.currentCorruptedAnimals.IsAnyEnemyWithEffect(this.effect);
        }

        public override void CastTargetAmount(
            GameObject target,
            int amount,
            GameObject source
        )
        {
            // For example, 5 stacks, divider 2 and amount 3 give 5/2 = 2.5, rounded up to 3, times
            // 3 = 9. A target without the effect gives 0.
            int amountToPurify = Mathf.CeilToInt((float)target.GetComponent<UnitEffects>().IsEffectActiveGetAmount(this.effect, false) / this.effectAmountDivider) * amount;

            if (amountToPurify == 0 && this.basePurifyAmountIsAmount)
            {
                amountToPurify = amount;
            }

            if (ReferenceSingleton<GalreNia.VFXHandler>.Instance.IsVFXEnabled() && enableVFXDelay)
            {
                // The coroutine receives the final total with the base included, so it purifies
                // the same amount as the immediate path.
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(CastTargetAmountVFXDelay(target, this.basePurifyAmount + amountToPurify, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                return;
            }

            // The immediate path spawns the effect and plays the sound itself, without any wait.
            this.SpawnVFX(this.GetVFXOwnerPosition(target), 3);
            if (this.IsVFXEnabled())
            {
                this.PlaySFX();
            }

            this.purifyAction.CastTargetAmount(
                target,
                this.basePurifyAmount + amountToPurify,
                source
            );

            this.CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }

        private IEnumerator CastTargetAmountVFXDelay(GameObject target, int amount, GameObject source)
        {
            this.SpawnVFX(this.GetVFXOwnerPosition(target), 3);
            if (this.IsVFXEnabled())
            {
                this.PlaySFX();
            }

            yield return new WaitForSeconds(this.vfxDelay);

            this.purifyAction.CastTargetAmount(
                target,
                amount,
                source
            );

            this.CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }
    }
}
