/*
 * Selects a die and casts a precision action on it when the linked logic asset's astrium threshold
 * is met, then charges that asset's astrium cost.
 */
using UnityEngine;
using Astrea.Orion;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "PrecisionExchangeAction", menuName = "Data/Battle/Battle Actions/Orion/PrecisionExchange Action")]
    public class PrecisionExchangeAction : ChooseDiceAction
    {
        [Header("Precision Action")]
        [SerializeField] private PrecisionAction precisionAction;

        [Header("Astrium Requirement")]
        [SerializeField] private BattleActionWithMinimumAstriumAction precisionExchangeLogicAction;
        public BattleActionWithMinimumAstriumAction PrecisionExchangeLogicAction => precisionExchangeLogicAction;

        public override void ActionSelected(int amount)
        {
            base.ActionSelected(amount);
            precisionAction.ResetVariables();
        }

        /// <summary>
        /// Checks only the astrium threshold, skipping the logic asset's star requirement and
        /// wrapped-action conditions.
        /// </summary>
        public override bool CheckConditionToBeCasted(int actionValue)
        {
            return precisionExchangeLogicAction.CheckAstriumAmount(actionValue);
        }

        public override void CastAmount(int amount, GameObject source)
        {
            // Uses the first chosen die and ignores the amount. The cost is charged after the
            // precision cast, with no gain step and no auto-cancel check.
            precisionAction.DiceSelected(diceList[0]);
            precisionAction.Cast(source);
            precisionExchangeLogicAction.CheckAstriumCost();
        }
    }
}
