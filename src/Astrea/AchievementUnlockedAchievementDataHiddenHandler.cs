/*
 * Hides an achievement until another configured achievement is unlocked, including unlocks it gets
 * through its own linked list.
 */
using UnityEngine;

namespace Astrea {
    [CreateAssetMenu(fileName = "AchievementUnlockedAchievementDataHiddenHandler", menuName = "Data/Achievements/AchievementUnlockedAchievementDataHiddenHandler")]
    public class AchievementUnlockedAchievementDataHiddenHandler : AchievementDataHiddenHandler {
        [SerializeField]
        protected AchievementData achievementData;
        public override bool IsHidden() {
            return !achievementData.IsUnlocked();
        }
    }
}
