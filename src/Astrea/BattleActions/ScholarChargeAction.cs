using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ScholarChargeAction", menuName = "Data/Battle/Battle Actions/Moonie/ScholarCharge Action")]
    public class ScholarChargeAction : PurifyCounterBasedAction
    {
        /// <summary>
        /// Supplies the purify counter from the player dice holder's EnhancedDiceAmount, which the
        /// inherited PurifyAmount then scales and offsets.
        /// </summary>
        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerDiceHolder.EnhancedDiceAmount;
        }
    }
}
