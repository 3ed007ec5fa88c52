using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Base of every reward asset a clearing reward, an event or a shop item hands out. GetReward
    /// grants it; GetRewardName is the text shown on event buttons and shop panels.
    /// </summary>
    public abstract class Reward : ScriptableObject
    {
        [Header("Reward")]
        [SerializeField] protected string rewardName;

        public string RewardName => GetRewardName();

        public abstract void GetReward();

        /// <summary>
        /// The localized text of rewardName; rewards that build their name from values override it.
        /// </summary>
        public virtual string GetRewardName()
        {
            if (string.IsNullOrEmpty(rewardName))
            {
                return "";
            }

            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(rewardName);
        }
    }
}
