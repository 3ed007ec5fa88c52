/*
 * Corrupts a target or a set of targets several times with a delay between hits, by enqueueing
 * coroutines on ActionsQueueState and switching the game state to it. Each coroutine waits a frame
 * and runs CheckCancelAutoOnDiceCastedOnRuneCasted. It then calls corruptAction's XTime variants
 * once per hit, and those add no queue entries of their own. Subclasses can hook in after the
 * first single-target hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using Astrea.GameElements;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "CorruptedLightningAction", menuName = "Data/Battle/Battle Actions/Purification Actions/Corrupted Lightning Action")]
    public class CorruptedLightningAction : LightningAction
    {
        [Header("Action Specifics")]
        [SerializeField] protected CorruptAction corruptAction;

        /// <summary>
        /// The amount argument is the number of hits; each hit corrupts by
        /// CorruptPurifyAmountWithModifier.
        /// </summary>
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            GameStateManager gameStateManager = GameStateManager.Instance;

            gameStateManager.ActionsQueueState.EnqueueAction(SingleTargetCast(target, amount, CorruptPurifyAmountWithModifier, source));
            gameStateManager.SetState(gameStateManager.ActionsQueueState);
        }

        /// <summary>
        /// Unlike CastTargetAmount, this takes the per-hit amount explicitly and activates the safe
        /// critical omen at call time, before the coroutine runs.
        /// </summary>
        public void SingleTargetCastDefault(GameObject target, int timesAmount, int corruptAmount, GameObject source)
        {
            ActivateSafeCriticalOmen(source);

            GameStateManager gameStateManager = GameStateManager.Instance;

            gameStateManager.ActionsQueueState.EnqueueAction(SingleTargetCast(target, timesAmount, corruptAmount, source));
            gameStateManager.SetState(gameStateManager.ActionsQueueState);
        }

        public void CastTargetAmountEnqueueBeforeMainActionAction(GameObject target, int amount, GameObject source)
        {
            GameStateManager gameStateManager = GameStateManager.Instance;

            gameStateManager.ActionsQueueState.EnqueueBeforeMainActionAction(SingleTargetCast(target, amount, CorruptPurifyAmountWithModifier, source));
            gameStateManager.SetState(gameStateManager.ActionsQueueState);
        }

        /// <summary>
        /// A hit count of zero or less still runs the cancel check but corrupts nothing. The delay
        /// also follows the last hit: three hits with a 0.2 s delay corrupt at about 0, 0.2 and 0.4
        /// s and finish near 0.6 s.
        /// </summary>
        public IEnumerator SingleTargetCast(GameObject target, int timesAmount, int corruptAmount, GameObject source)
        {
            yield return new WaitForEndOfFrame();

            CheckCancelAutoOnDiceCastedOnRuneCasted(source);

            for (int i = 0; i < timesAmount; ++i)
            {
                corruptAction.CastTargetAmountXTime(target, corruptAmount, source);

                if (i == 0)
                {
                    SingleTargetCastAfterFirstCorruption(source);
                }

                yield return new WaitForSeconds(DelayBetweenCorruptPurify);
            }
        }

        public virtual void SingleTargetCastAfterFirstCorruption(GameObject source)
        {

        }

        public override void AreaCastTargetAmount(List<GameObject> targets, int actionAmount, GameObject source)
        {
            GameStateManager gameStateManager = GameStateManager.Instance;

            gameStateManager.ActionsQueueState.EnqueueAction(MultipleTargetCast(targets, actionAmount, source));
            gameStateManager.SetState(gameStateManager.ActionsQueueState);
        }

        private IEnumerator MultipleTargetCast(List<GameObject> targets, int timesAmount, GameObject source)
        {
            yield return new WaitForEndOfFrame();

            CheckCancelAutoOnDiceCastedOnRuneCasted(source);

            for (int i = 0; i < timesAmount; ++i)
            {
                // Each round hits the whole list through one area call; actionAmount from
                // AreaCastTargetAmount is the round count.
                corruptAction.AreaCastTargetAmountXTime(targets, CorruptPurifyAmountWithModifier, source);

                yield return new WaitForSeconds(DelayBetweenCorruptPurify);
            }
        }

    }
}
