using System;
using Astrea.BattleActions;

namespace Astrea
{
    /// <summary>
    /// The action an enemy casts when its corruption goes over its maximum, with its amount.
    /// </summary>
    [Serializable]
    public class OverCorruptionAction
    {
        public BattleAction BattleAction;
        public int ActionAmount;

        public OverCorruptionAction(BattleAction battleAction, int actionAmount)
        {
            BattleAction = battleAction;
            ActionAmount = actionAmount;
        }

        /// <summary>
        /// Empty for an action with no amount, as on action faces.
        /// </summary>
        public string ValueText(int value)
        {
            return value == EffectsValues.NO_VALUE ? "" : value.ToString();
        }
    }
}
