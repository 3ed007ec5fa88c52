/*
 * Casts the wrapped battleAction through the inherited soul heat tier helper, passing along the
 * cast amount.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "MinimumVariableSoulHeatCastAction", menuName = "Data/Battle/Battle Actions/Sothis/MinimumVariableSoulHeatCast Action")]
    public class MinimumVariableSoulHeatCastAction : MultipleSoulHeatTierAction
    {
        /// <summary>
        /// Castable when no action instance is current, when the soul heat to use is below the
        /// current face's action value, or when the wrapped action allows it; soul heat 2 against
        /// value 3 passes.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            var soulHeatAmountToUse = GetSoulHeatAmountToUse();
            return !(BattleHandler.Instance.CurrentActionInstance != null) || soulHeatAmountToUse < BattleHandler.Instance.CurrentActionInstance.ActionFace.ActionValue || battleAction.CheckConditionToBeCasted(playerHand, diceOwnerEnum);
        }

        public override void CastAmount(int amount, GameObject source)
        {
            CastMultipleSoulHeatTierFirstActionSoulHeatVariableAction(() =>
            {
                battleAction.Cast(source);
            }, null, null, amount, source);
        }
    }
}
