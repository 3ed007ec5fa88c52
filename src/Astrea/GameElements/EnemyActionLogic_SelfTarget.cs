/*
 * Enemy action logic that casts the battle action on the acting unit itself, passing source as
 * both the target and the caster.
 */
using UnityEngine;
using Astrea.BattleActions;

namespace Astrea.GameElements
{
    [CreateAssetMenu(fileName = "EnemyActionLogic_SelfTarget", menuName = "Data/Battle/Logics/Enemy Action/Self Target")]
    public class EnemyActionLogic_SelfTarget : EnemyActionLogic
    {
        public override void ActivateAction(BattleAction battleAction, int actionAmount, GameObject source)
        {
            base.ActivateAction(battleAction, actionAmount, source);

            // NO_VALUE selects the cast without an amount; any other value is passed through as
            // the amount.
            if (actionAmount == EffectsValues.NO_VALUE)
            {
                battleAction.CastTarget(source, source);
            }
            else
            {
                battleAction.CastTargetAmount(source, actionAmount, source);
            }
        }
    }
}
