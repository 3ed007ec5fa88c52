/*
 * Base for custom achievement text and save-key providers: each virtual method receives the key
 * AchievementData built and returns an empty string here, so only overridden methods produce real
 * text or keys.
 */
using UnityEngine;

namespace Astrea {
    [CreateAssetMenu(fileName = "AchievementDataCustomDescription", menuName = "Data/Achievements/AchievementDataCustomDescription")]
    public class AchievementDataCustomDescription : ScriptableObject {
        public virtual string GetName(string idName) {
            return "";
        }
        public virtual string GetDescription(string idDescription) {
            return "";
        }
        public virtual string GetDescription(string idDescription, int achievementVariableAmount) {
            return "";
        }
        public virtual string GetSaveKey(string idName) {
            return "";
        }
    }
}
