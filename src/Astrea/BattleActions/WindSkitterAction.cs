/*
 * Discards the chosen dice and casts the second action once with amount 1 when the player is at
 * maximum favorable winds. Otherwise it activates the omen with the die count, without the
 * parent's fixed multiplier or purify step.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "WindSkitterAction", menuName = "Data/Battle/Battle Actions/Austra/WindSkitterAction")]
    public class WindSkitterAction : DiscardWithActionAction
    {
        public override void CastAmount(int amount, GameObject source)
        {
            OnDiscardUsedDicesWithoutExhaust.Raise(diceList);

            // battleAction must be a CheckFavorableWindDrawChaoticAction for the calls below to
            // reach it.
            CheckFavorableWindDrawChaoticAction chaoticAction = battleAction as CheckFavorableWindDrawChaoticAction;

            if (chaoticAction.IsPlayerOnMaxFavorableWinds())
                chaoticAction.CastAmount(1, source);
            else
                targetToApplyActionLogic.ActivateOmen(battleAction, amount, null, source);
        }
    }
}
