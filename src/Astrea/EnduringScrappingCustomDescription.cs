/*
 * Variant of the companion scrapping text that frames the effect with a for-each phrase: the
 * break-a-sentinel header, then the if-you-do sentence built around that phrase, then a fixed
 * localized line about restoring previous effects when the sentinel is repaired. The header and
 * if-you-do strings come from the inherited helpers.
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
    [CreateAssetMenu(fileName = "EnduringScrappingCustomDescription",
        menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Hevelius/EnduringScrappingCustomDescription", order = 0)]
    public class EnduringScrappingCustomDescription : CompanionScrappingCustomDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            string action = (battleAction as CompanionScrappingAction).BattleAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified)).LowercaseFirst().RemoveLast();
            // The processed action text fills the first slot of the for-each template, and this
            // asset's raw localized description fills the second.
            string eachAction = Smart.Format(localizationManager.GetLocalizedForEach(), action, GetRawLocalizedDescription(battleAction));

            return GetBreakASentinelLocalizedString() + "\n" + LanguagesIndexes.AddDotIfJapaneseOrKoreanOrTraditionalChinese(Smart.Format(GetIfYouDoLocalizedString(), eachAction)) + "\n" + localizationManager.GetLocalizedString("NextTimeSentinelRepairedRestorePreviousEffects");
        }
    }
}
