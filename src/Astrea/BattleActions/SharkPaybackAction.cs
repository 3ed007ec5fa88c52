/*
 * Supplies the purify counter from the player dice holder's CorruptedTimesAmount, which the
 * inherited PurifyAmount then scales and offsets.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SharkPaybackAction", menuName = "Data/Battle/Battle Actions/Cellarius/SharkPayback Action")]
    public class SharkPaybackAction : PurifyCounterBasedAction
    {
        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerDiceHolder.CorruptedTimesAmount;
        }
    }
}
