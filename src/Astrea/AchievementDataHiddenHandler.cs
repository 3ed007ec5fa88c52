/*
 * Base hidden-state rule for achievements: nothing is hidden unless a subclass overrides IsHidden.
 */
using UnityEngine;

namespace Astrea {
    public class AchievementDataHiddenHandler : ScriptableObject {
        public virtual bool IsHidden() {
            return false;
        }
    }
}
