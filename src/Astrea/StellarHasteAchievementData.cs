/*
 * Custom unlock check that passes only while the current battle's turn counter is exactly 1.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "StellarHasteAchievementData", menuName = "Data/Achievements/StellarHasteAchievementData")]
    public class StellarHasteAchievementData : AchievementData
    {
        [SerializeField] PlayerRunData playerRunData;

        protected override bool UnlockCustomRequirementCheck()
        {
            return playerRunData.CurrentBattle.BattleTurnCounter == 1;
        }
    }
}
