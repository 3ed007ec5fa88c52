/*
 * Builds a repair-with-action description from three independent choices: the all-sentinels or
 * single-sentinel header, the action text, and an optional trailing line about restoring previous
 * effects. The parts are joined as header, newline, if-you-do sentence, then the optional line,
 * which carries its own leading newline.
 */
using Astrea;

using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using Astrea.BattleActions;

namespace Astrea
{
    [UnityEngine.CreateAssetMenu(fileName = "RepairWithActionCustomDescription",
        menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Hevelius/RepairWithActionCustomDescription", order = 0)]
    public class RepairWithActionCustomDescription : RepairCustomDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            RepairWithActionAction finalAction = battleAction as RepairWithActionAction;

            string action = "";
            string sentinelText = "";
            string restorePreviousEffects = "";

            if (finalAction.RestorePreviousEffects)
            {
                restorePreviousEffects = "\n" + localizationManager.GetLocalizedString("RepairRestorePreviousEffects");
            }

            if (finalAction.AllSentinels)
            {
                sentinelText = GetRepairAllSentinelsLocalizedString();
            }
            else
            {
                sentinelText = GetRepairASentinelLocalizedString();
            }

            // The direct path formats the localized string keyed by the base action's ID with the
            // final amount and keeps its casing. The other path asks the wrapped action for its
            // description with amount and bonus, then lowercases the first letter.
            if (finalAction.UseDirectDescription)
            {
                action = Smart.Format(localizationManager.GetLocalizedString(battleAction.BaseBattleActionData.GetActionID()), GetFinalAmountWithoutEquation(amountModified));
            }
            else
            {
                action = finalAction.BattleAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified)).LowercaseFirst();
            }

            return sentinelText + "\n" + Smart.Format(GetIfYouDoLocalizedString(), action) + restorePreviousEffects; 
        }
    }
}
