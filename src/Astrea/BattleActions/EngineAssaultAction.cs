/*
 * Purify counter grows with the player's companions, each contributing its level plus one.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "EngineAssaultAction", menuName = "Data/Battle/Battle Actions/Hevelius/EngineAssault Action")]
    public class EngineAssaultAction : PurifyCounterBasedAction
    {
        [Header("Engine Assault")]
        [SerializeField] CurrentCompanions currentCompanions;

        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            int amount = 0;
            for (int i = 0; i < currentCompanions.RuntimeCompanions.Count; i++)
            {
                // Example: companions at levels 0 and 2 give 1 + 3 = 4; with no companions the
                // counter is 0.
                amount += (currentCompanions.RuntimeCompanions[i].CompanionLevel + 1);
            }

            return amount;
        }
    }
}
