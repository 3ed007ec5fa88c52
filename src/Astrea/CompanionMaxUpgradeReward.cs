using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Upgrades the sentinel the player picks to its max level (the Tinkering Lab's choice); the
    /// pick (no pick when only one sentinel is below max level) is handed to the listeners of the
    /// event, and the events panel comes back after it.
    /// </summary>
    [CreateAssetMenu(fileName = "CompanionMaxUpgradeReward", menuName = "Data/Rewards/CompanionMaxUpgradeReward", order = 0)]
    public class CompanionMaxUpgradeReward : Reward
    {
        [Header("Events")]
        [SerializeField] private ActionEvent OnChooseSentinelToMaxUpgrade;
        [SerializeField] private VoidEvent OnAfterRewardFadeInCanvasAndUpdateEventsPanel;

        public override void GetReward()
        {
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
            OnChooseSentinelToMaxUpgrade.Raise(OnAfterRewardFadeInCanvasAndUpdateEventsPanel.Raise);
        }
    }
}
