/*
 * Describes a lunar alignment action by nesting templates: the purify action's description goes
 * into the for-each template with its second slot removed, that result fills the raw description,
 * and outside Simplified Chinese the whole is wrapped again in the in-your-hand template.
 */
using Astrea;
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using GalreNia.ReferencesHolders;

using FinalAction = Astrea.BattleActions.LunarAlignmentAction;

namespace Astrea
{
    [CreateAssetMenu(fileName = "LunarAlignmentCustomDescription",
        menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Moonie/LunarAlignmentCustomDescription", order = 0)]
    public class LunarAlignmentCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            string action = (battleAction as Astrea.BattleActions.LunarAlignmentAction).PurifyAction.GetActionDescription(GetFinalAmountWithoutEquation(amountModified)).RemoveLast();

            string eachAction = localizationManager.GetLocalizedForEach();
            string rawLocalizedDescription = GetRawLocalizedDescription(battleAction);

            if (LanguagesIndexes.IsCurrentLanguageSimplifiedChinese())
            {
                // The space-prefixed placeholder is stripped first so that no stray space is left.
                // For example, "X {0} Y {1}" becomes "X {0} Y", whereas stripping only "{1}" would
                // leave a trailing space.
                return Smart.Format(rawLocalizedDescription, Smart.Format(eachAction.Replace(" {1}","").Replace("{1}", ""), action));
            }

            return Smart.Format(localizationManager.GetLocalizedInYourHand(false), Smart.Format(rawLocalizedDescription, Smart.Format(eachAction.Replace(" {1}", "").Replace("{1}", ""), action)));
        }
    }
}
