using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    /// <summary>
    /// Description of an action repeated a variable number of times: the action's own text
    /// followed by "where X is ..." naming what X counts. An amount of -1 means the count is the
    /// second unknown, shown as Y.
    /// </summary>
    [CreateAssetMenu(fileName = "WhereXTimesCustomDescription",
        menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/WhereXTimesCustomDescription", order = 0)]
    public class WhereXTimesCustomDescription : CustomBattleActionDescription
    {
        [Header("Where X Times")]
        [SerializeField] private string xAmountDescriptionID;

        public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
        {
            string action = Smart.Format(GetRawLocalizedDescription(battleAction), GetAmountWithUnlockablesModification(amountModified)).RemoveLast().LowercaseFirst();
            string xAmountDescription = localizationManager.GetLocalizedString(xAmountDescriptionID);

            return localizationManager.GetLocalizedWhereXTimes(action, amountModified == "-1", xAmountDescription, false);
        }
    }
}
