/*
 * Base for purify actions whose strength is a counter times a multiplier plus a base amount.
 * Subclasses override PurifyCounter, and PurifyAmount combines it with the cast amount or a fixed
 * multiplier and the base purify. The target, area and Cast paths forward that result to
 * purifyCorruptAction, while CastAmount forwards its amount unchanged. Single-target casts can be
 * deferred through the game state's actions queue by vfxDelay; area casts run at once.
 */
using GalreNia;
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    public class PurifyCorruptWithMultiplierActions : BattleAction
    {
        [Header("Purify")]
        [SerializeField] protected BattleAction purifyCorruptAction;
        /// <summary>
        /// When set, purifyMultiplier replaces the cast amount as the multiplier.
        /// </summary>
        [SerializeField] bool fixedPurifyMultiplier;
        [SerializeField, ShowIf("fixedPurifyMultiplier")] int purifyMultiplier;
        [SerializeField] bool enableBasePurifyAmount;
        [SerializeField, ShowIf("enableBasePurifyAmount")] int basePurifyAmount;
        /// <summary>
        /// Switches PurifyAmount from base + counter * multiplier to base * counter * multiplier;
        /// it is still read when the base amount is disabled, and the result is then 0.
        /// </summary>
        [SerializeField, ShowIf("enableBasePurifyAmount")] bool multiplyByBase;

        [SerializeField] bool ignoreForEachOnDescription;


        [Header("VFX")]
        [SerializeField] protected bool enableVFXDelay;
        [SerializeField, ShowIf("enableVFXDelay")] protected float vfxDelay;
        /// <summary>
        /// Places the VFX at the source instead of at the target.
        /// </summary>
        [SerializeField] bool vfxOnSource;

        public BattleAction PurifyCorruptAction => purifyCorruptAction;
        public bool FixedPurifyMultiplier => fixedPurifyMultiplier;
        public int PurifyMultiplier => purifyMultiplier;
        public bool EnableBasePurifyAmount => enableBasePurifyAmount;
        public int BasePurifyAmount => basePurifyAmount;
        public bool IgnoreForEachOnDescription => ignoreForEachOnDescription;

        public override bool CheckConditionToBeCasted(int actionValue)
        {
            // Castable only if the computed purify, with the preview flag set, exceeds 0; off the
            // battle scene PurifyAmount returns 0, so this is false there.
            return PurifyAmount(actionValue, true) > 0;
        }

        /// <summary>
        /// Default counter of 0 leaves only the base purify; subclasses override it.
        /// </summary>
        public virtual int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return 0;
        }

        public virtual int PurifyAmount(int amount, bool checkConditionToBeCastedOrPreview = false)
        {
            if (!isOnBattleScene)
                return 0;

            int multiplier = fixedPurifyMultiplier ? PurifyMultiplier : amount;
            int basePurify = enableBasePurifyAmount ? basePurifyAmount : 0;
            int purifyAmount = 0;

            if (multiplyByBase)
            {
                // Example: base 2, counter 3, multiplier 4 gives 24; if any factor is 0 the result
                // falls back to the base of 2.
                purifyAmount = basePurify * PurifyCounter(checkConditionToBeCastedOrPreview) * multiplier;
                if(purifyAmount == 0)
                {
                    purifyAmount = basePurify;
                }
            }
            else
            {
                // Example: base 2, counter 3, multiplier 4 gives 2 + 12 = 14.
                purifyAmount = basePurify + (PurifyCounter(checkConditionToBeCastedOrPreview) * multiplier);
            }

            return purifyAmount;
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // Deferred only when VFX is enabled and this asset enables the delay.
            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled() && enableVFXDelay)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(CastTargetAmountVFXDelay(target, amount, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            else
            {
                BeforePurify(source);
                SpawnVFX(GetVFXOwnerPosition(vfxOnSource ? source : target), 6f);
                SpawnSecondVFX(6f);
                if (IsVFXEnabled())
                    PlaySFX();

                DefaultSingleTargetCast(target, amount, source);
            }
        }

        /// <summary>
        /// Spawns the visuals and sound first and waits vfxDelay, so the purify lands after they
        /// start.
        /// </summary>
        IEnumerator CastTargetAmountVFXDelay(GameObject target, int amount, GameObject source)
        {
            BeforePurify(source);
            SpawnVFX(GetVFXOwnerPosition(vfxOnSource ? source : target), 6f);
            SpawnSecondVFX(6f);
            if (IsVFXEnabled())
                PlaySFX();

            yield return new WaitForSeconds(vfxDelay);

            DefaultSingleTargetCast(target, amount, source);
        }

        /// <summary>
        /// Purify at the computed amount, then the auto-cancel check, then AfterPurify, so effect
        /// changes made in AfterPurify cannot alter the amount just dealt.
        /// </summary>
        void DefaultSingleTargetCast(GameObject target, int amount, GameObject source)
        {
            purifyCorruptAction.CastTargetAmount(target, PurifyAmount(amount), source);
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            AfterPurify(source);
        }

        /// <summary>
        /// Subclass hooks: BeforePurify runs before PurifyAmount is computed on the target and area
        /// paths, and AfterPurify runs after the purify on every cast path.
        /// </summary>
        protected virtual void BeforePurify(GameObject source)
        {
        }
        protected virtual void AfterPurify(GameObject source)
        {
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            // CastTargetAmount computes PurifyAmount on its argument, so the raw multiplier of 0
            // is passed, as in Cast.
            CastTargetAmount(target, 0, source);
        }

        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            // As on the single-target path, BeforePurify runs first. Damage is applied before the
            // VFX spawn.
            BeforePurify(source);
            purifyCorruptAction.AreaCastTargetAmount(targets, PurifyAmount(amount), source);

            if (vfxOnSource)
            {
                SpawnVFX(GetVFXOwnerPosition(source), 6f);
            }
            else
            {
                for (int i = 0; i < targets.Count; i++)
                {
                    SpawnVFX(GetVFXOwnerPosition(targets[i]), 6f);
                }
            }

            if (IsVFXEnabled())
                PlaySFX();

            AfterPurify(source);
        }

        public override void AreaCastTarget(List<GameObject> targets, GameObject source)
        {
            AreaCastTargetAmount(targets, 0, source);
        }

        /// <summary>
        /// Uses PurifyAmount(0), so the multiplier is the fixed one if set and 0 otherwise;
        /// BeforePurify is not called here.
        /// </summary>
        public override void Cast(GameObject source)
        {
            purifyCorruptAction.CastAmount(PurifyAmount(0), source);
            AfterPurify(source);
        }

        /// <summary>
        /// Forwards amount as is, so neither the counter nor the base purify is applied on this
        /// path.
        /// </summary>
        public override void CastAmount(int amount, GameObject source)
        {
            purifyCorruptAction.CastAmount(amount, source);
            AfterPurify(source);
        }
    }
}
