/*
 * Event action that gives the map handler a fixed clearing reward when its button is pressed. The
 * button is enabled only while the player has fewer hearts than the maximum, and its result text
 * lists the reward names.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = nameof(GainHeartEventAction), menuName = "Data/BattleSceneSetups/Events/EventActions/GainHeartEventAction")]
    public class GainHeartEventAction : EventAction
    {
        [Header("Clearing Reward")]
        [SerializeField] private ClearingReward clearingReward;
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private PlayerData playerData;

        public override void ExecuteAction(EventButton eventButton)
        {
            mapHandler.SetClearingReward(clearingReward, true);
        }

        public override bool IsEventButtonEnabled()
        {
            // The check is a strict less-than, so 3 of 3 hearts disables the button and 2 of 3
            // enables it.
            return playerData.CurrentPlayerHearts < playerData.CurrentPlayerMaxHearts;
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            string rewardsText = "";
            for (int i = 0; i < clearingReward.Rewards.Length; i++)
            {
                rewardsText += clearingReward.Rewards[i].RewardName;
                // A newline goes only between names, so two rewards give "A\nB" with no trailing
                // break. resultTextID is ignored.
                if (i < clearingReward.Rewards.Length - 1)
                {
                    rewardsText += "\n";
                }
            }
            return rewardsText;
        }
    }
}
