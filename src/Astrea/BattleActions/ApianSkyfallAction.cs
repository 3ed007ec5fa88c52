/*
 * Supplies the purify counter from the player dice holder's ApianSkyFallAmount, which the
 * inherited PurifyAmount then scales and offsets.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ApianSkyfallAction", menuName = "Data/Battle/Battle Actions/Austra/ApianSkyfall Action")]
    public class ApianSkyfallAction : PurifyCounterBasedAction
    {
        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerDiceHolder.ApianSkyFallAmount;
        }
    }
}
