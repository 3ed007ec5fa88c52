/*
 * Counter is the sum of the player dice holder's broken and repaired sentinel amounts, which the
 * inherited PurifyAmount then scales and offsets.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "TinkererAction", menuName = "Data/Battle/Battle Actions/Hevelius/Tinkerer Action")]
    public class TinkererLungeAction : PurifyCounterBasedAction
    {
        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerDiceHolder.BrokenSentinelAmount + playerDiceHolder.RepairedSentinelAmount;
        }
    }
}
