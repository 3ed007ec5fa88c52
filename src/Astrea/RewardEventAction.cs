/*
 * Base reward action. Pressing its button can turn on the button's purple transition background,
 * then gives the configured clearing reward to the map handler. Its result text lists the reward
 * names, one per line.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = nameof(RewardEventAction), menuName = "Data/BattleSceneSetups/Events/EventActions/RewardEventAction")]
    public class RewardEventAction : EventAction
    {
        [Header("Clearing Reward")]
        [SerializeField] protected ClearingReward clearingReward;
        [SerializeField] protected MapHandler mapHandler;
        [SerializeField] private bool raiseBackgroundPurpleForTransitionIgnoreParentGroups;

        [SerializeField] protected bool addDotAtTheEnd;
        public override void ExecuteAction(EventButton eventButton)
        {
            // This flag is off unless set on the asset, and it also applies to derived actions
            // that call base.ExecuteAction.
            if (raiseBackgroundPurpleForTransitionIgnoreParentGroups)
                eventButton.ToggleBackgroundPurpleForTransitionIgnoreParentGroups(true);

            mapHandler.SetClearingReward(clearingReward, true);
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            string rewardsText = "";
            for (int i = 0; i < clearingReward.Rewards.Length; i++)
            {
                string rewardText = clearingReward.Rewards[i].RewardName;

                if (addDotAtTheEnd)
                    rewardText = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDotAtTheEndFormat(), rewardText);

                rewardsText += rewardText;
                if (i < clearingReward.Rewards.Length - 1)
                {
                    rewardsText += "\n";
                }
            }
            return rewardsText;
        }
    }
}
