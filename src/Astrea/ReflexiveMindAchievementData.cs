/*
 * Custom unlock check that passes only when the map's current area index is 2 and the player moved
 * no orbs during the whole battle.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ReflexiveMindAchievementData", menuName = "Data/Achievements/ReflexiveMindAchievementData")]
    public class ReflexiveMindAchievementData : AchievementData
    {
        [SerializeField] MapHandler mapHandler;
        [SerializeField] PlayerDiceHolder playerDiceHolder;

        protected override bool UnlockCustomRequirementCheck()
        {
            return mapHandler.CurrentAreaIndex == 2 && playerDiceHolder.OrbsMovedWholeBattleAmount == 0;
        }
    }
}
