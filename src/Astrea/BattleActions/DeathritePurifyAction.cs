/*
 * Counter is the number of dissolveLife actions the player dice holder reports, plus 1, so with
 * none held it is still 1.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "DeathritePurifyAction", menuName = "Data/Battle/Battle Actions/Moonie/DeathritePurify Action")]
    public class DeathritePurifyAction : PurifyCounterBasedAction
    {
        [SerializeField] BattleAction dissolveLife;

        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerDiceHolder.GetAmountOfActions(dissolveLife, false, false) + 1;
        }
    }
}
