/*
 * Grants the omen's battle action at the end of the player's turn, scaled by how many dice remain
 * in hand. Initialize builds two closures. The check closure runs among the handler's end-of-turn
 * check actions and queues the action closure onto EndOfTurnOmenActions only when the hand is not
 * empty. OmenRemoved unregisters the check closure.
 */
using System;
using UnityEngine;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AnomalyTenOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/AnomalyTenOmenData")]
    public class AnomalyTenOmenData : OmenData
    {
        [Header("OnStartOfTurn Omen")]
        [SerializeField]
        protected StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;
        protected Action omenAction;
        protected Action omenCheckActivationAction;
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = () =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
                // The dice count is read when the action runs, not when it was queued. With
                // ActionValue 2 and 3 dice in hand, the action receives 6.
                int diceInHand = ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount();
                OmenLogic.ActivateOmen(BattleAction, ActionValue * diceInHand);
            };
            omenCheckActivationAction = () =>
            {
                // An empty hand would give a value of zero, so nothing is queued for this turn.
                if (ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount() == 0)
                {
                    return;
                }
                startBattleStartEndTurnOmensHandler.EndOfTurnOmenActions.Add(omenAction);
            };
            startBattleStartEndTurnOmensHandler.EndOfTurnOmenCheckActivateActions.Add(omenCheckActivationAction);
        }

        public override void OmenRemoved()
        {
            startBattleStartEndTurnOmensHandler.EndOfTurnOmenCheckActivateActions.Remove(omenCheckActivationAction);
        }

        public override string OmenConvertedDescription()
        {
            string endOfTurnRemainingDice = localizationManager.GetLocalizedEndTurnRemainDiceChantText();
            string actionText = base.OmenConvertedDescription().RemoveLast();
            // The remaining-dice template receives the localized end-of-turn phrase first and the
            // base action description, with its last character removed, second.
            return endOfTurnRemainingDice.Smart(localizationManager.GetLocalizedAtTheEndOfYourTurn(false), actionText);
        }
    }
}
