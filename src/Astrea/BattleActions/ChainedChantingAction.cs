/*
 * Repeats a configured chanting action once for every two points of soul heat, with a configurable
 * delay between repeats. Casting queues a coroutine in the actions-queue state and switches the
 * game to that state. The coroutine then counts the repeats, casts the chanting action that many
 * times, and can reset soul heat at the end.
 */
using System.Collections;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ChainedChantingAction", menuName = "Data/Battle/Battle Actions/Sothis/ChainedChanting Action")]
    public class ChainedChantingAction : BattleAction
    {
        [Header("Action Specifics")]
        [SerializeField]
        private ChantingAction chantingAction;
        [SerializeField]
        protected FloatReference delayBetweenCorruptPurifyFloatReference;
        [SerializeField]
        private SoulHeat soulHeat;
        [SerializeField]
        private bool resetSoulHeat;

        public float delayBetweenCorruptPurify => delayBetweenCorruptPurifyFloatReference.Value;
        public bool ResetSoulHeat => resetSoulHeat;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return GetTimesAmount() > 0;
        }
        
        /// <summary>
        /// Halves the soul heat counter and rounds down. For example, 5 gives 2 casts, and 1 gives
        /// 0, which blocks casting.
        /// </summary>
        public int GetTimesAmount()
        {
            return Mathf.FloorToInt((float) soulHeat.SoulHeatCounter / 2);
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(SingleTargetCast(target, source));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
        }
        
        private IEnumerator SingleTargetCast(GameObject target, GameObject source)
        {
            yield return new WaitForEndOfFrame();
            
            // Captured once, so soul heat changed by each chanted purify does not lengthen or
            // shorten the loop.
            int timesAmount = GetTimesAmount();
            for (int i = 0; i < timesAmount; i++)
            {
                chantingAction.CastTarget(target, source);

                // The delay is also waited after the last cast, before any reset.
                yield return new WaitForSeconds(delayBetweenCorruptPurify);
            }

            if (resetSoulHeat)
            {
                soulHeat.ResetSoulHeat();
            }
        }
    }
}
