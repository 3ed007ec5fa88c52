/*
 * Hooks a callback into the Austra handler's shared dodge list that reacts to companions dodging
 * on the player's turn. Each companion dodge plays omen feedback, lowers that unit's dodge effect
 * by dodgeDecreaseAmount and adds one to drawAmount. The first dodge of a batch also enqueues
 * ActivateOmenCoroutine on the actions queue and switches to that state. When the coroutine runs,
 * it fires the omen logic once for the whole batch and resets the count. Initialize must run
 * before OmenRemoved, because removal looks up the exact delegate stored in omenAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Localization = UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ApianDroneOmenData",
    menuName = "Data/Battle/Omens System/Omen Data/Austra/ApianDroneOmenData")]
    public class ApianDroneOmenData : OmenData
    {
        [Header("ApianDroneOmenData")]
        [SerializeField]
        private AustraOmensHandler austraOmensHandler;

        [SerializeField]
        private DodgeEffect dodgeEffect;

        [SerializeField]
        private int dodgeDecreaseAmount;

        [NonSerialized]
        private OmenInstance omenInstance;

        [NonSerialized]
        private int drawAmount;

        private Action<GameObject> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;

            drawAmount = 0;

            omenAction = unitThatDodged =>
            {
                //GUARANTEES THIS OMEN ONLY ACTIVATES DURING PLAYERS TURN
                if (ReferenceSingleton<TurnManager>.Instance.CurrentTurn != ReferenceSingleton<TurnManager>.Instance.PlayerTurn)
                {
                    return;
                }
                if (unitThatDodged.GetComponent<CompanionCorruptionStats>() != null)
                {
                    // Only the dodge that finds the count at zero enqueues the coroutine; later
                    // dodges before it runs only raise drawAmount. Example: three companion dodges
                    // before the queue reaches the coroutine give one activation worth 3 ×
                    // ActionValue.
                    if (drawAmount == 0)
                    {
                        ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(ActivateOmenCoroutine());
                        ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                    }
                    drawAmount++;
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    unitThatDodged.GetComponent<UnitEffects>().IsEffectActiveAndDecreaseEffect(dodgeEffect, dodgeDecreaseAmount);
                }
            };

            austraOmensHandler.OnDodgeOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            austraOmensHandler.OnDodgeOmenActions.Remove(omenAction);
        }

        private IEnumerator ActivateOmenCoroutine()
        {
            omenInstance.EnqueueOmenFeedbackAndPlay();
            // drawAmount is read when the coroutine runs, not when it was queued, so dodges
            // arriving in between are included. Resetting it to zero lets the next dodge queue a
            // fresh activation.
            OmenLogic.ActivateOmen(BattleAction, drawAmount * ActionValue, null, null);
            drawAmount = 0;
            yield return new WaitForEndOfFrame();
        }

        public override string  OmenConvertedDescription()
        {

            // Trims the action text so it can sit inside the omen sentence: the first letter is
            // lowercased and the last character is dropped.
            var action = BattleAction.GetActionDescription(ActionValue).LowercaseFirst().RemoveLast();
            var dodgeEffectLocalized = ReferenceSingleton<LocalizationManager>.Instance.
                GetLocalizedThenDecreaseThatSentinelEffect(dodgeEffect, dodgeDecreaseAmount);
            return Localization.SmartFormat.Smart.Format(GetOmenRawLocalizedDescription(), action , dodgeEffectLocalized);
        }
    }
}
