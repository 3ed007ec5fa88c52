/*
 * Supplies the purify counter from the player dice holder's ShuffledPoolAmount, which the
 * inherited PurifyAmount then scales and offsets.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "TranscendenceAction", menuName = "Data/Battle/Battle Actions/Orion/Transcendence Action")]
    public class TranscendenceAction : PurifyCounterBasedAction
    {
        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerDiceHolder.ShuffledPoolAmount;
        }
    }
}
