/*
 * Hides an achievement until PlayerProgressionData.AllCharactersReachedAstreaHeart returns true;
 * the check is re-evaluated on every IsHidden call.
 */
using UnityEngine;

namespace Astrea {
    [CreateAssetMenu(fileName = "AllCharactersReachedAstreaHeartAchievementDataHiddenHandler", menuName = "Data/Achievements/AllCharactersReachedAstreaHeartAchievementDataHiddenHandler")]
    public class AllCharactersReachedAstreaHeartAchievementDataHiddenHandler : AchievementDataHiddenHandler {
        [SerializeField]
        protected PlayerProgressionData playerProgressionData;
        public override bool IsHidden() {
            return !playerProgressionData.AllCharactersReachedAstreaHeart();
        }
    }
}
