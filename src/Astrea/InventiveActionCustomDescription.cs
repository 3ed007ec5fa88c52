/*
 * Describes an inventive action as a discard line followed by an if-you-do sentence, whose action
 * is wrapped in the localized where-X-times phrasing with the die-discarded text passed as its
 * count wording.
 */
using Astrea;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

using DiscardWithActionAction = Astrea.BattleActions.DiscardWithActionAction;

namespace Astrea
{
    [CreateAssetMenu(fileName = "InventiveActionCustomDescription",
        menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/InventiveActionCustomDescription", order = 0)]
    public class InventiveActionCustomDescription : WhereXTimesCustomDescription
    {
        private const string dieDiscardedID = "TheAmountOfDieDiscarded";

        public override string GetActionDescription(string amountModified, Astrea.BattleActions.BattleAction battleAction)
        { 
            // amountModified must be an integer string here, because int.Parse throws
            // FormatException otherwise; the inner action uses its own FixedActionAmount instead.
            string description = Smart.Format(localizationManager.GetLocalizedDiscardDieFromHand(), int.Parse(amountModified));
            DiscardWithActionAction finalAction = battleAction as DiscardWithActionAction;
            string action = finalAction.BattleActionForDescription.GetActionDescription(finalAction.FixedActionAmount).RemoveLast().LowercaseFirst();
            string dieDiscarded = localizationManager.GetLocalizedString(dieDiscardedID);

            // Only the exact string "-1" sets the flag argument of GetLocalizedWhereXTimes to
            // true.
            return description + "\n" + Smart.Format(localizationManager.GetLocalizedIfYouDo(), localizationManager.GetLocalizedWhereXTimes(action, amountModified == "-1", dieDiscarded, false));
        }
    }
}
