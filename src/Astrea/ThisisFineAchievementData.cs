/*
 * Counts units with at least the second threshold of affliction, taken from enemies, the player
 * and companions. The check passes when that count reaches the first threshold.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ThisisFineAchievementData", menuName = "Data/Achievements/ThisisFineAchievementData")]
    public class ThisisFineAchievementData : AchievementData
    {
        [SerializeField] CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] CurrentCompanions currentCompanions;

        protected override bool UnlockCustomRequirementCheck()
        {
            var playerEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();
            var achievementAfflictionAmountToBeConsidered = AchievementSecondVariableAmount;
            var afflictionAmount = 0;
            afflictionAmount += currentCorruptedAnimals.GetEnemiesWithAtLeastXAfflictionAmount(achievementAfflictionAmountToBeConsidered);
            // The player adds at most one to the count. For example, with a threshold of 3, one
            // enemy, the player at 4 and one companion give 3, which meets an
            // AchievementVariableAmount of 3.
            if(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>().IsAfflictionActiveGetAmount() >= achievementAfflictionAmountToBeConsidered)
            {
                afflictionAmount++;
            }
            afflictionAmount += currentCompanions.GetCompanionsWithAtLeastXAfflictionAmount(achievementAfflictionAmountToBeConsidered);

            if(afflictionAmount >= AchievementVariableAmount) return true;
            return false;
        }
    }
}
