/*
 * Supplies the purify counter from the player dice holder's ConvertedDiceAmount, which the
 * inherited PurifyAmount then scales and offsets.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "OwllightChargeAction", menuName = "Data/Battle/Battle Actions/Moonie/OwllightCharge Action")]
    public class OwllightChargeAction : PurifyCounterBasedAction
    {
        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerDiceHolder.ConvertedDiceAmount;
        }
    }
}
