/*
 * Reward location that returns the broken-shrine reward while its difficulty level reports broken
 * shrines active. Because this override replaces the base lookup, the run-modifier dice
 * substitution is skipped.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShrineRewardLocation", menuName = "Data/Map/Shrine Reward Location")]
    public class ShrineRewardLocation : RewardLocation
    {
        [Header("Anomaly Level")]
        [SerializeField] DifficultyLevel anomalyLevel;

        [SerializeField] ClearingReward brokenShrineClearingReward;

        public override ClearingReward GetClearingReward()
        {
            if (anomalyLevel.IsBrokenShrinesDifficultyLevelActive())
            {
                return brokenShrineClearingReward;
            }

            return clearingReward;
        }
    }
}
