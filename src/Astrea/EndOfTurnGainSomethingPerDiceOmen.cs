/*
 * Grants the omen's battle action at the end of the player's turn, multiplied by the dice still in
 * hand. Initialize registers a check closure in EndOfTurnOmenCheckActivateActions. When the hand
 * is not empty, the check queues the action in EndOfTurnOmenActions. For a PerpetualClockOmenData
 * instance, it stores the action in the handler's single PerpetualClockReceiveCorruptionOmenAction
 * slot instead. OmenRemoved unregisters the check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EndOfTurnGainSomethingPerDiceOmen", menuName = "Data/Battle/Omens System/Omen Data/Any/EndOfTurnGainSomethingPerDiceOmen")]
    public class EndOfTurnGainSomethingPerDiceOmen : OmenData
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
                int diceInHand = ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount();
                // ActionValue 3 with 2 dice left gives a value of 6. The count is taken when the
                // action runs.
                OmenLogic.ActivateOmen(BattleAction, ActionValue * diceInHand);
            };
            omenCheckActivationAction = () =>
            {
                if (ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount() == 0)
                {
                    return;
                }
                // The runtime type test sends the subclass to a single slot, so repeated checks
                // overwrite it rather than stacking entries.
                if (this is PerpetualClockOmenData)
                {
                    startBattleStartEndTurnOmensHandler.PerpetualClockReceiveCorruptionOmenAction = omenAction;
                }
                else
                {
                    startBattleStartEndTurnOmensHandler.EndOfTurnOmenActions.Add(omenAction);
                }
            };
            startBattleStartEndTurnOmensHandler.EndOfTurnOmenCheckActivateActions.Add(omenCheckActivationAction);
        }

        public override void OmenRemoved()
        {
            startBattleStartEndTurnOmensHandler.EndOfTurnOmenCheckActivateActions.Remove(omenCheckActivationAction);
        }

        public override string OmenConvertedDescription()
        {
            // The base action text is trimmed by
            // RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese, then placed after the
            // end-of-turn phrase in the remaining-dice template.
            return localizationManager.GetLocalizedEndTurnRemainDiceChantText().Smart(localizationManager.GetLocalizedAtTheEndOfYourTurn(false), LanguagesIndexes.RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese(base.OmenConvertedDescription()));
        }
    }
}
