/*
 * Base class for omens that act at the end of the player's turn. Initialize registers a check
 * closure with the handler. By default, each run of that check queues omenAction onto
 * EndOfTurnOmenActions. Subclasses override GetOmenCheckActivationAction to add conditions and
 * must set omenAction themselves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Astrea.BattleActions;

namespace Astrea
{
    public class EndOfTurnOmenData : OmenData
    {
        [Header("OnStartOfTurn Omen")]
        [SerializeField]
        protected StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;
        protected Action omenAction;
        protected Action omenCheckActivationAction;
        public override void Initialize(OmenInstance omenInstance)
        {
            // The check is stored so OmenRemoved can remove the same delegate.
            omenCheckActivationAction = GetOmenCheckActivationAction();
            startBattleStartEndTurnOmensHandler.EndOfTurnOmenCheckActivateActions.Add(omenCheckActivationAction);
        }

        protected virtual Action GetOmenCheckActivationAction()
        {
            return () =>
            {
                // omenAction is read when the check runs, not when this closure is built.
                startBattleStartEndTurnOmensHandler.EndOfTurnOmenActions.Add(omenAction);
            };
        }

        public override void OmenRemoved()
        {
            startBattleStartEndTurnOmensHandler.EndOfTurnOmenCheckActivateActions.Remove(omenCheckActivationAction);
        }

        protected string GetEndOfPlayerTurnLocalizedDescription()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedAtTheEndOfYourTurn(false);
        }
    }
}
