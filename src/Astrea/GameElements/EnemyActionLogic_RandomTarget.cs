/*
 * Enemy action logic that casts the given battle action on a unit picked at random from the
 * current active units, with or without an amount.
 */
using UnityEngine;
using Astrea.BattleActions;

namespace Astrea.GameElements
{
    [CreateAssetMenu(fileName = "EnemyActionLogic_RandomTarget", menuName = "Data/Battle/Logics/Enemy Action/Random Target")]
    public class EnemyActionLogic_RandomTarget : EnemyActionLogic
    {
        [Header("Units")]
        [SerializeField] private CurrentActiveUnits currentActiveUnits;

        public override void ActivateAction(BattleAction battleAction, int actionAmount, GameObject source)
        {
            // The base logic runs first, and a new target is picked on every activation.
            base.ActivateAction(battleAction, actionAmount, source);
            GameObject targetGameObject = null;

            targetGameObject = GetNormalRandomTarget();

            // EffectsValues.NO_VALUE marks an action with no amount, so the cast without an amount
            // is used.
            if (actionAmount == EffectsValues.NO_VALUE)
            {
                battleAction.CastTarget(targetGameObject, source);
            }
            else
            {
                battleAction.CastTargetAmount(targetGameObject, actionAmount, source);
            }
        }

        private GameObject GetNormalRandomTarget()
        {
            return currentActiveUnits.GetCurrentActiveUnits().PickRandom(true);
        }
    }
}
