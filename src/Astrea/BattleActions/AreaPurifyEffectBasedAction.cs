/*
 * Area purification that sizes each target's purify by how many stacks of a chosen effect that
 * target carries, then runs a follow-up. AreaCastTargetAmount can fire an effect omen first, then
 * either enqueues VFXCoroutine on the game state's actions queue or calls CastWithoutDelay. Both
 * build parallel lists of targets and amounts, spawn VFX and hand the lists to
 * PurifyAction.AreaTargetCastEffectBasedAreaPurify. Unless platinumStar is set, the follow-up
 * either raises soul heat by the count of active units bearing the effect or fires a secondary
 * purify omen scaled by companions bearing it.
 */
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "AreaPurifyEffectBasedAction", menuName = "Data/Battle/Battle Actions/Purification Actions/AreaPurifyEffectBased Action")]
    public class AreaPurifyEffectBasedAction : BattleAction
    {
        /// <summary>
        /// Each target's effect stack is divided by this before being multiplied by the cast
        /// amount; the quotient is rounded up, so with divider 2 a stack of 3 gives 2.
        /// </summary>
        [SerializeField] int effectAmountDivider = 1;

        [Header("Apply Effect")]
        [SerializeField] bool applyEffectBeforePurify;
        /// <summary>
        /// Read only when applyEffectBeforePurify is set; the omen is activated with effectAction
        /// and effectAmount before any stacks are read.
        /// </summary>
        [SerializeField, ShowIf("applyEffectBeforePurify")] BattleAction effectAction;
        [SerializeField, ShowIf("applyEffectBeforePurify")] int effectAmount;
        [SerializeField, ShowIf("applyEffectBeforePurify")] OmenLogic effectOmenLogic;

        [Header("Area Purify Effect Based")]
        [SerializeField] PurifyAction purifyAction;
        [SerializeField] CurrentActiveUnits currentActiveUnits;
        [SerializeField] Effect effect;
        /// <summary>
        /// When set, targets without the effect, or whose computed amount is 0, are purified for
        /// the raw cast amount instead of being skipped.
        /// </summary>
        [SerializeField] bool useAmountAsBasePurify;

        [Header("Secondary Action")]
        [SerializeField] bool cleansingConflagration;
        [SerializeField, HideIf("hideSecondaryAction")] PurifyAction secondaryPurifyAction;
        [SerializeField, HideIf("hideSecondaryAction")] OmenLogic secondaryPurifyActionOmenLogic;
        [SerializeField, HideIf("hideSecondaryAction")] CurrentCompanions currentCompanions;
        [SerializeField, ShowIf("cleansingConflagration")] SoulHeat soulHeat;
        /// <summary>
        /// When set, neither follow-up runs after the purify.
        /// </summary>
        [SerializeField] bool platinumStar;

        [SerializeField] bool ignoreCheckConditionToBeCasted;

        [Header("VFX")]
        [SerializeField] bool enableVFXDelay;
        [SerializeField, ShowIf("enableVFXDelay")] float vfxDelay;

        public bool ApplyEffectBeforePurify => applyEffectBeforePurify;
        public BattleAction EffectAction => effectAction;
        public int EffectAmount => effectAmount;
        public PurifyAction PurifyAction => purifyAction;
        public Effect Effect => effect;
        public bool CleansingConflagration => cleansingConflagration;
        public PurifyAction SecondaryPurifyAction => secondaryPurifyAction;

        /// <summary>
        /// The secondary purify fields are hidden when the soul-heat variant or platinumStar is
        /// chosen, as neither of those paths reads them.
        /// </summary>
        bool hideSecondaryAction => cleansingConflagration || platinumStar;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // Makes the action castable even when no active unit carries the effect.
            if(ignoreCheckConditionToBeCasted)
                return true;

            return currentActiveUnits.IsAnyTargetWithEffect(effect);
        }

        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            // Activated before the per-target stacks are read below.
            if (applyEffectBeforePurify)
            {
                effectOmenLogic.ActivateOmen(effectAction, effectAmount, null, source);
            }

            // Deferred only when VFX is enabled and this asset enables the delay; otherwise
            // everything resolves at once in CastWithoutDelay.
            if (IsVFXEnabled() && enableVFXDelay)
            {
                // The coroutine is queued first, then the manager is switched to the actions-queue
                // state.
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(VFXCoroutine(targets, amount, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }            
            else
                CastWithoutDelay(targets, amount, source);
        }

        /// <summary>
        /// Same target selection and follow-up as CastWithoutDelay, but waits vfxDelay seconds
        /// between spawning the VFX and applying the purify, and also runs the auto-cancel check
        /// after the follow-up.
        /// </summary>
        IEnumerator VFXCoroutine(List<GameObject> targets, int amount, GameObject source)
        {
            // Parallel lists: purifyAmounts[i] belongs to targetsToDealPurify[i]; a skipped target
            // gets neither entry.
            List<GameObject> targetsToDealPurify = new List<GameObject>();
            List<int> purifyAmounts = new List<int>();
            for (int i = 0; i < targets.Count; i++)
            {
                int targetEffectAmount = targets[i].GetComponent<UnitEffects>().IsEffectActiveGetAmount(effect);
                if (targetEffectAmount > 0)
                {
                    // Example: stack 5, divider 2, amount 3 gives ceil(2.5) = 3, times 3 = 9. With
                    // a positive divider this is 0 only when amount is 0.
                    int purifyAmount = Mathf.CeilToInt((float)targetEffectAmount / (float)effectAmountDivider) * amount;
                    if (purifyAmount == 0 && useAmountAsBasePurify)
                        purifyAmount = amount;

                    purifyAmounts.Add(purifyAmount);
                    targetsToDealPurify.Add(targets[i]);
                }
                else
                {
                    // Targets without the effect are dropped unless useAmountAsBasePurify grants
                    // them the flat amount.
                    if (useAmountAsBasePurify)
                    {
                        purifyAmounts.Add(amount);
                        targetsToDealPurify.Add(targets[i]);
                    }
                }
            }

            PlaySFX();
            for (int i = 0; i < targetsToDealPurify.Count; i++)
            {
                SpawnVFX(GetVFXOwnerPosition(targetsToDealPurify[i]), 3f);
            }

            yield return new WaitForSeconds(vfxDelay);

            purifyAction.AreaTargetCastEffectBasedAreaPurify(targetsToDealPurify, purifyAmounts, source);

            if (!platinumStar)
            {
                if (cleansingConflagration)
                {
                    // Counted after the purify has been applied; each active unit bearing the
                    // effect adds 1 soul heat.
                    int targetsWithEffectCounter = currentActiveUnits.TargetWithEffectAmount(effect);
                    if (targetsWithEffectCounter > 0)
                    {
                        soulHeat.ModifySoulHeat(targetsWithEffectCounter);
                    }
                }
                else
                {
                    int targetsWithEffectCounter = currentCompanions.IsCompanionsWithEffectGetAmount(effect);
                    if (targetsWithEffectCounter > 0)
                    {
                        // Example: 2 companions bearing the effect and amount 3 give a secondary
                        // purify of 6.
                        secondaryPurifyActionOmenLogic.ActivateOmen(secondaryPurifyAction, targetsWithEffectCounter * amount, null, source);
                    }
                }

                CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            }
        }

        /// <summary>
        /// Immediate counterpart of VFXCoroutine with the same selection, amounts and follow-up.
        /// </summary>
        void CastWithoutDelay(List<GameObject> targets, int amount, GameObject source)
        {
            List<GameObject> targetsToDealPurify = new List<GameObject>();
            List<int> purifyAmounts = new List<int>();
            for (int i = 0; i < targets.Count; i++)
            {
                int targetEffectAmount = targets[i].GetComponent<UnitEffects>().IsEffectActiveGetAmount(effect);
                if (targetEffectAmount > 0)
                {
                    int purifyAmount = Mathf.CeilToInt((float)targetEffectAmount / (float)effectAmountDivider) * amount;
                    if (purifyAmount == 0 && useAmountAsBasePurify)
                        purifyAmount = amount;

                    purifyAmounts.Add(purifyAmount);
                    targetsToDealPurify.Add(targets[i]);
                }
                else
                {
                    if (useAmountAsBasePurify)
                    {
                        purifyAmounts.Add(amount);
                        targetsToDealPurify.Add(targets[i]);
                    }
                }
            }

            PlaySFX();
            for (int i = 0; i < targetsToDealPurify.Count; i++)
            {
                SpawnVFX(GetVFXOwnerPosition(targetsToDealPurify[i]), 3f);
            }
            purifyAction.AreaTargetCastEffectBasedAreaPurify(targetsToDealPurify, purifyAmounts, source);

            if (!platinumStar)
            {
                if (cleansingConflagration)
                {
                    int targetsWithEffectCounter = currentActiveUnits.TargetWithEffectAmount(effect);
                    if (targetsWithEffectCounter > 0)
                    {
                        soulHeat.ModifySoulHeat(targetsWithEffectCounter);
                    }
                }
                else
                {
                    int targetsWithEffectCounter = currentCompanions.IsCompanionsWithEffectGetAmount(effect);
                    if (targetsWithEffectCounter > 0)
                    {
                        secondaryPurifyActionOmenLogic.ActivateOmen(secondaryPurifyAction, targetsWithEffectCounter * amount, null, source);
                    }
                }
            }
        }
    }
}
