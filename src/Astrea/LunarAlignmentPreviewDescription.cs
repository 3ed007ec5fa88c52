/*
 * Supplies the preview number for a lunar alignment action: the base-class helper splits the
 * amount out of amountModified, and the action's own GetPurifyAmount converts it.
 */
using UnityEngine;
using GalreNia.ReferencesHolders;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "LunarAlignmentPreviewDescription",
        menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PreviewDescription/Moonie/LunarAlignmentPreviewDescription", order = 0)]
    public class LunarAlignmentPreviewDescription : PreviewDescription
    {
        public override int GetPreviewAmount(string amountModified, BattleAction battleAction)
        {
            return (battleAction as LunarAlignmentAction).GetPurifyAmount(GetAmountWithoutEquation(amountModified)); 
        }
    }
}
