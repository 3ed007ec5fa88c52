using UnityEngine;

namespace Astrea.BattleActions
{
    /// <summary>
    /// A timeless action: its die can't be discarded, and casting it casts its second action
    /// with the second action's own value.
    /// </summary>
    [CreateAssetMenu(fileName = "TimelessAction", menuName = "Data/Battle/Battle Actions/Timeless Action")]
    public class TimelessAction : BattleAction
    {
        [Header("Second Action")]
        [SerializeField] private BattleAction secondAction;
        [SerializeField] private int secondActionValue;

        #region Getters / Setters

        public BattleAction SecondAction { get => secondAction; }
        public int SecondActionValue { get => secondActionValue; }

        #endregion

        #region Battle

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            secondAction.CastTargetAmount(target, secondActionValue, source);
        }

        public override void CastAmount(int amount, GameObject source)
        {
            secondAction.CastAmount(secondActionValue, source);
        }

        #endregion
    }
}
