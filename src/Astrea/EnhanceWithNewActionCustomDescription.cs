/*
 * Builds the text for an enhance action that grants a new action: the template gets the amount,
 * the new action's name and its unmodified value as slots 0, 1 and 2. The template comes from the
 * overridden GetRawLocalizedDescription, which switches to a separate key when the action applies
 * to any die.
 */
using Astrea;
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

using GalreNia.ReferencesHolders;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EnhanceWithNewActionCustomDescription",
        menuName = "Data/Battle/Battle Actions/BaseBattleActionData/EnhanceWithNewActionCustomDescription", order = 0)]
    public class EnhanceWithNewActionCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var finalAction = battleAction as Astrea.BattleActions.EnhanceWithNewActionAction;
            var localizationData = finalAction.NewBattleAction.GetActionName();
            var description = Smart.Format(GetRawLocalizedDescription(battleAction), GetAmountWithoutEquation(amountModified), localizationData, finalAction.NewActionValueWithoutModifiers);

            // Only for Japanese, and only when the action's flag asks for it, extra text is
            // appended behind a zero-alpha rich-text tag, so a renderer that honours that tag
            // draws it fully transparent.
            if (LanguagesIndexes.IsCurrentLanguageJapanese() && finalAction.AddJapaneseVisualBugFix)
            {
                description += "<alpha=#00>JPVisualBugFix";
            }

            return description;
        }

        protected override string GetRawLocalizedDescription(BattleAction battleAction)
        {
            if ((battleAction as EnhanceWithNewActionAction).AnyDice)
            {
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("EnhanceWithNewActionAnyDice");
            }

            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(CustomActionDescritionID);
        }
    }
}
