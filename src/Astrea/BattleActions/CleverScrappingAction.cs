/*
 * Narrows companion scrapping so it can be cast only when the wrapped battle action's own cast
 * condition holds and at least one companion is active.
 */
using GalreNia;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "CleverScrappingAction", menuName = "Data/Battle/Battle Actions/Hevelius/CleverScrapping Action")]
    public class CleverScrappingAction : CompanionScrappingAction
    {
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return battleAction.CheckConditionToBeCasted(playerHand, diceOwnerEnum) && IsAnyCompanionAlive();
        }
    }
}
