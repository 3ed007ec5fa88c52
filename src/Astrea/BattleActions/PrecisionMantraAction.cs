/*
 * A precision action gated by soul heat. With enough soul heat for the current action face, it
 * behaves as a precision action. Otherwise it reports itself castable and switches to the void
 * mantra's dice logic. The actual cast is passed as a callback into the soul heat logic action.
 */
using System;
using Astrea.GameElements;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "PrecisionMantraAction", menuName = "Data/Battle/Battle Actions/Sothis/PrecisionMantra Action")]
    public class PrecisionMantraAction : ChooseDiceAction
    {
        [Header("Precision Action")]
        [SerializeField] private PrecisionAction precisionAction;

        [Header("Soul Heat Requirement")]
        [SerializeField] private MinimumVariableSoulHeatCastAction precisionMantraLogicAction;
        [SerializeField] private MinimumVariableSoulHeatCastAction voidMantraLogicAction;
        public MinimumVariableSoulHeatCastAction PrecisionMantraLogicAction => precisionMantraLogicAction;

        public override void ActionSelected(int amount)
        {
            base.ActionSelected(amount);
            precisionAction.ResetVariables();
        }

        /// <summary>
        /// Example: with soul heat 2 and a current face value of 3, this returns true without
        /// asking the precision action. With soul heat 3 or more, the precision action decides.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            int soulHeatReceived = precisionMantraLogicAction.GetSoulHeatAmountToUse();

            // With no current action instance there is no face value to compare against, so the
            // action counts as castable.
            if (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance == null)
                return true;

            if (soulHeatReceived < ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance.ActionFace.ActionValue)
                return true;

            return precisionAction.CheckConditionToBeCasted(playerHand, diceOwnerEnum);
        }

        /// <summary>
        /// Mirrors the condition above: when there is no current instance, or soul heat is at least
        /// the face value, this action's own logic is used. Otherwise the void mantra's wrapped
        /// action logic is used.
        /// </summary>
        protected override DiceActionLogic GetDiceActionLogic()
        {
            int soulHeatReceived = precisionMantraLogicAction.GetSoulHeatAmountToUse();

            if (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance == null)
                return diceActionLogic;

            if (soulHeatReceived >= ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance.ActionFace.ActionValue)
                return diceActionLogic;

            return voidMantraLogicAction.BattleAction.DiceActionLogic;
        }

        public override void CastAmount(int amount, GameObject source)
        {
            // The precision cast on the first chosen die is handed over as a callback, so whether
            // and when it runs is decided by the soul heat logic action.
            precisionMantraLogicAction.CastMultipleSoulHeatTierFirstActionSoulHeatVariableAction(() =>
            {
                precisionAction.DiceSelected(diceList[0]);
                precisionAction.Cast(source);
            }, amount: amount, source: source);
        }
    }
}
