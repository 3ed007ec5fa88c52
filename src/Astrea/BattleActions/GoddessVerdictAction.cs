/*
 * Supplies the purify counter from the player dice holder's GoddessVerdictAmount, which the
 * inherited PurifyAmount then scales and offsets.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "GoddessVerdictAction", menuName = "Data/Battle/Battle Actions/Orion/GoddessVerdict Action")]
    public class GoddessVerdictAction : PurifyCounterBasedAction
    {
        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerDiceHolder.GoddessVerdictAmount;
        }
    }
}
