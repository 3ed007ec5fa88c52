/*
 * Describes a discard-then-act action as two lines: the localized discard-from-hand text formatted
 * with a count of 1, then the wrapped action's description, lowercased at the start, inside the
 * if-you-do template.
 */
using Astrea;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

using DiscardWithActionAction = Astrea.BattleActions.DiscardWithActionAction;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DiscardDieWithActionCustomDescription",
        menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/DiscardDieWithActionCustomDescription", order = 0)]
    public class DiscardDieWithActionCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, Astrea.BattleActions.BattleAction battleAction)
        {
            string description = Smart.Format(localizationManager.GetLocalizedDiscardDieFromHand(), 1);
            // The wrapped action receives the amount and the bonus amount that the base-class
            // helpers split out of amountModified.
            string action = (battleAction as DiscardWithActionAction).BattleAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified));

            return description + "\n" + Smart.Format(localizationManager.GetLocalizedIfYouDo(), action.LowercaseFirst());
        }
    }
}
