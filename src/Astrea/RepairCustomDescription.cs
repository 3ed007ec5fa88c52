/*
 * Base for repair action descriptions: it gives subclasses the localized single-sentinel and
 * all-sentinels repair headers and the if-you-do template, and leaves the full description to each
 * subclass.
 */
using Astrea;
using Astrea.BattleActions;
using UnityEngine.Localization;

namespace Astrea
{
    public class RepairCustomDescription : CustomBattleActionDescription
    {
        protected string GetRepairASentinelLocalizedString()
        {
            return localizationManager.GetLocalizedString("Repair_D");
        }

        protected string GetRepairAllSentinelsLocalizedString()
        {
            return localizationManager.GetLocalizedString("OptimizedRepair_D");
        }

        protected string GetIfYouDoLocalizedString()
        {
            return localizationManager.GetLocalizedIfYouDo();
        }
    }
}
