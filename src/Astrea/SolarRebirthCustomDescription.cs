/*
 * Formats the action's localized description with half of GetAstreaOneStartingMaxCorruption,
 * ignoring the amount passed in.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SolarRebirthCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Enemy/SolarRebirthCustomDescription")]
    public class SolarRebirthCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
        {
            string original = GetRawLocalizedDescription(battleAction);
            BattleActions.SolarRebirthAction solarRebirthAction = battleAction as BattleActions.SolarRebirthAction;

            // Integer division: 7 gives 3. battleAction must be a SolarRebirthAction, or the
            // as-cast yields null and this call throws.
            return Smart.Format(original, solarRebirthAction.GetAstreaOneStartingMaxCorruption() / 2);
        }
    }

}
