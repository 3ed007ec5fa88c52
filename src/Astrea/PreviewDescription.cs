using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Works out the numbers shown in the preview line under an action's description (see
    /// BaseBattleActionData). amountModified is the shown amount, either a number or
    /// "total(base+bonus)". Subclasses override what their action computes differently.
    /// </summary>
    public abstract class PreviewDescription : CustomBattleActionDescriptionSpecifics
    {
        /// <summary>
        /// The amount the action would purify, corrupt or apply: by default the shown total.
        /// </summary>
        public virtual int GetPreviewAmount(string amountModified, BattleActions.BattleAction battleAction)
        {
            return GetFinalAmountWithoutEquation(amountModified);
        }

        /// <summary>
        /// How many times the shown amount is applied: once unless a subclass counts otherwise.
        /// </summary>
        public virtual int GetTimesPreviewAmount(string amountModified, BattleActions.BattleAction battleAction)
        {
            return 1;
        }

        /// <summary>
        /// The whole preview text for the CUSTOM preview type; empty unless a subclass writes one.
        /// </summary>
        public virtual string GetCustomPreviewDescription(string amountModified, BattleActions.BattleAction battleAction)
        {
            return "";
        }
    }
}
