using UnityEngine;

namespace Astrea.GameElements
{
    /// <summary>
    /// How the second action of a face is cast when the face is used: by default on the target the
    /// face was dropped on, or with no target when there is none.
    /// </summary>
    [CreateAssetMenu(fileName = "DiceSecondActionLogic", menuName = "Data/Battle/Logics/Dice Second Action/Target")]
    public class DiceSecondActionLogic : ScriptableObject
    {
        /// <summary>
        /// Uses the second action's modified value; a face whose second value is NO_VALUE is cast
        /// without an amount.
        /// </summary>
        public virtual void OnDrop(ActionFace actionFace, GameObject target, GameObject source)
        {
            BattleActions.BattleAction secondBattleAction = actionFace.SecondBattleAction;
            bool noValue = actionFace.SecondActionValue == EffectsValues.NO_VALUE;

            if (target != null)
            {
                if (noValue)
                    secondBattleAction.CastTarget(target, source);
                else
                    secondBattleAction.CastTargetAmount(target, actionFace.SecondModifiedActionValue, source);
            }
            else
            {
                if (noValue)
                    secondBattleAction.Cast(source);
                else
                    secondBattleAction.CastAmount(actionFace.SecondModifiedActionValue, source);
            }
        }
    }
}
