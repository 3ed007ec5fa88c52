/*
 * Describes a repair that grants an effect: the single-sentinel repair header, then an if-you-do
 * sentence whose action is the that-sentinel-effect template.
 */
using Astrea;

using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using Astrea.BattleActions;

namespace Astrea
{
    [UnityEngine.CreateAssetMenu(fileName = "RepairWithEffectCustomDescription",
        menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Hevelius/RepairWithEffectCustomDescription", order = 0)]
    public class RepairWithEffectCustomDescription : RepairCustomDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            RepairWithEffectAction finalAction = battleAction as RepairWithEffectAction;

            // Unlike the sibling descriptions, this passes amountModified unchanged, not split by
            // the base helpers, together with the effect's name.
            string action = Smart.Format(localizationManager.GetLocalizedString("ThatSentinelEffect"), amountModified, finalAction.Effect.GetEffectName()).LowercaseFirst();

            return GetRepairASentinelLocalizedString() + "\n" + Smart.Format(GetIfYouDoLocalizedString(), action);
        }
    }
}
