/*
 * Shuffles the discard back into the draw pile and then draws dice. It can be cast only while the
 * discard holds at least one die. The cast runs its coroutine on CoroutineHandler, since a
 * ScriptableObject cannot run one itself.
 */
using Astrea.GameStates;
using GalreNia;
using GalreNia.Events;
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ReplenishAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/Replenish Action")]
    public class ReplenishAction : BattleAction
    {
        #region Editorials
        [Header("Action Specifics")]
        [SerializeField]
        private DrawDicesState drawDicesState;
        [SerializeField]
        private ReshuffleDiscardedDicesHandler reshuffleDiscardedDicesHandler;
        [SerializeField]
        private PlayerDiceInventoryData discard;   
        [Header("Debug")]
        [HorizontalLine(color: EColor.Black)]
        [SerializeField] protected bool verbose;
        #endregion

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return discard.GetDicesAmount() > 0;
        }

        public override void CastAmount(int amount, GameObject source)
        {
            CoroutineHandler.Instance.Run(ShuffleCoroutine(amount));
        }

        private IEnumerator ShuffleCoroutine(int amount)
        {
            // The draw waits for the reshuffle coroutine to finish, then a further 0.1 seconds,
            // before drawing amount dice.
            yield return reshuffleDiscardedDicesHandler.ReshuffleDices();

            InvokeAlternatives.Invoke(CoroutineHandler.Instance, 0.1f, () =>
            {
                drawDicesState.DrawActionCast(amount);
                DebugExtensions.DebugLogIfVerbose($"DRAW ACTION: Drawing {amount.ToString()} dice", verbose);
            });
        }
    }
}
