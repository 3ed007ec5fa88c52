/*
 * Describes a reduction action as its raw template plus a second line that states a purification
 * effect for each amount of corruption decreased. The effect part is either a
 * deal-purification-to-owner phrase or the purify action's own description, and both are scaled by
 * PurificationMultiplier.
 */
using Astrea;
using Astrea.BattleActions;
using GalreNia.ReferencesHolders;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;


namespace Astrea
{
    [UnityEngine.CreateAssetMenu(fileName = "ReductionCustomDescription",
        menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/ReductionCustomDescription", order = 0)]
    public class ReductionCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var finalAction = battleAction as ReductionAction;
            var multiplier = finalAction.PurificationMultiplier;

            string extraDescription = "";
            var localizedData = localizationManager.GetLocalizedString("AmountOfCorruptionDecreased");

            if (finalAction.UseOnEnemiesAndCompanions)
            {
                var purify = finalAction.PurificationMultiplier;
                var dealXPure = Smart.Format(localizationManager.GetLocalizedString("DealXPurificationOwnerOfTheDie"), purify);
                extraDescription = "\n" + Smart.Format(localizationManager.GetLocalizedForEach(), dealXPure, localizedData); 
            }
            else
            {
                // In this branch the purify action's description is capitalised and passed through
                // the dot-or-comma trimming helper before it fills the first slot of the for-each
                // template.
                extraDescription = "\n" + Smart.Format(localizationManager.GetLocalizedForEach(), ((finalAction.PurifyAction.GetActionDescription(multiplier)).UppercaseFirst()).RemoveLastIfDotOrCommaAndIfNotJapaneseNorKoreanNorTraditionalChinese(), localizedData);
            }

            // With no value, FinalValue fills slot 0. Otherwise slot 0 takes the final amount and
            // FinalValue moves to slot 1, so each localized template must expect the matching
            // positions.
            if (amountModified == EffectsValues.NO_VALUE_STRING)
            {
                return Smart.Format(GetRawLocalizedDescription(battleAction), finalAction.FinalValue) + extraDescription;
            }

            return Smart.Format(GetRawLocalizedDescription(battleAction), GetFinalAmountWithoutEquation(amountModified), finalAction.FinalValue) + extraDescription;
        }
    }
}
