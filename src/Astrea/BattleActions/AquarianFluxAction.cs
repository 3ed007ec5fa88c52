/*
 * Supplies the purify counter from the player dice holder's OrbsMovedAmount, which the inherited
 * PurifyAmount then scales and offsets.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "AquarianFluxAction", menuName = "Data/Battle/Battle Actions/Orion/AquarianFlux Action")]
    public class AquarianFluxAction : PurifyCounterBasedAction
    {
        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerDiceHolder.OrbsMovedAmount;
        }
    }
}
