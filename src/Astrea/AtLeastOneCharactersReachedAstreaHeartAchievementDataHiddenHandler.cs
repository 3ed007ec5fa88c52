/*
 * Hides an achievement while PlayerProgressionData.AtLeastOneCharactersReachedAstreaHeart returns
 * false, so it appears once that check passes; it is re-evaluated on every call.
 */
using UnityEngine;

namespace Astrea {
    [CreateAssetMenu(fileName = "AtLeastOneCharactersReachedAstreaHeartAchievementDataHiddenHandler", menuName = "Data/Achievements/AtLeastOneCharactersReachedAstreaHeartAchievementDataHiddenHandler")]
    public class AtLeastOneCharactersReachedAstreaHeartAchievementDataHiddenHandler : AchievementDataHiddenHandler {
        [SerializeField]
        protected PlayerProgressionData playerProgressionData;
        public override bool IsHidden() {
            return !playerProgressionData.AtLeastOneCharactersReachedAstreaHeart();
        }
    }
}
