/*
 * Describes a timeless action as its own timeless text plus, on a new line, a localized "if you
 * do" clause built from the second action's description.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "TimelessCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/TimelessCustomDescription")]
    public class TimelessCustomDescription : CustomBattleActionDescription
    {
        private const string timelessID = "Timeless_D";

        public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
        {
            // Uses the final total, so "5(3+2)" formats as 5.
            string originalDesc = Smart.Format(localizationManager.GetLocalizedString(timelessID), GetFinalAmountWithoutEquation(amountModified));

            string otherDesc = "";
            BattleActions.TimelessAction timelessAction = battleAction as BattleActions.TimelessAction;
            // battleAction must be a TimelessAction. The second action's text, built with
            // SecondActionValue, is lowercased at its first letter to fit inside the clause.
            otherDesc = Smart.Format(localizationManager.GetLocalizedIfYouDo(), timelessAction.SecondAction.GetActionDescription(timelessAction.SecondActionValue).LowercaseFirst());

            return originalDesc + "\n" + otherDesc;
        }
    }
}
