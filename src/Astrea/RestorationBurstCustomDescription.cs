/*
 * Describes a restoration burst by asking the wrapped action for its description, using the amount
 * and bonus split out of amountModified. That text, after RemoveLast, becomes the only argument of
 * this asset's raw localized template.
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
    [CreateAssetMenu(fileName = "RestorationBurstCustomDescription",
        menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Hevelius/RestorationBurstCustomDescription", order = 0)]
    public class RestorationBurstCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            // The inner text comes from the RestorationBurstAction's wrapped BattleAction, while
            // the template is still looked up from the outer action.
            BattleAction repairActionWithoutRestart = (battleAction as RestorationBurstAction).BattleAction;

            string localizedString = GetRawLocalizedDescription(battleAction);

            string actionString = repairActionWithoutRestart.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified)).RemoveLast();

            return Smart.Format(localizedString, actionString);
        }
    }
}
