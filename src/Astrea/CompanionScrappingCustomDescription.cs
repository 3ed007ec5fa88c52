/*
 * Builds the card text for a scrapping action: a localized break-a-sentinel line, a newline, then
 * the wrapped action's own description placed inside the localized if-you-do template. The two
 * localized-string helpers are protected, so a subclass can reuse the same header and template
 * while arranging the rest differently.
 */
using Astrea;

using UnityEngine;
using GalreNia.Variables;


using EffectAmount = System.Collections.Generic.KeyValuePair<string, int>;
using System.Collections.Generic;
using GalreNia.ReferencesHolders;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CompanionScrappingCustomDescription",
        menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Hevelius/CompanionScrappingCustomDescription", order = 0)]
    public class CompanionScrappingCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            CompanionScrappingAction finalAction = battleAction as CompanionScrappingAction;
            string action = finalAction.BattleAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified));

            // When EnergizedScrapping is set, the wrapped description keeps its first letter as
            // written; otherwise that letter is lowercased so the text reads on from the if-you-do
            // sentence.
            if (!finalAction.EnergizedScrapping)
            {
                action = action.LowercaseFirst();
            }
            return GetBreakASentinelLocalizedString() + "\n" + Smart.Format(GetIfYouDoLocalizedString(), action);
        }

        protected string GetBreakASentinelLocalizedString()
        {
            return localizationManager.GetLocalizedString("BreakASentinel");
        }

        protected string GetIfYouDoLocalizedString()
        {
            return localizationManager.GetLocalizedIfYouDo();
        }
    }
}
