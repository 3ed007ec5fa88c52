/*
 * Heart sacrifice action that picks one of several clearing rewards when its result text is built.
 * On press, it increments the sacrificed-hearts counter and gives the map handler that stored
 * pick. GetEventButtonResultText must run before ExecuteAction, because the pick lives in a
 * non-serialized field that is null until then.
 */
using NaughtyAttributes;
using System;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = nameof(SacrificeHeartShrineEventAction), menuName = "Data/BattleSceneSetups/Events/EventActions/SacrificeHeartShrineEventAction")]
    public class SacrificeHeartShrineEventAction : EventAction
    {
        [Header("Clearing Reward")]
        [SerializeField] private ClearingReward[] possibleClearingRewards;
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private PlayerData playerData;
        [SerializeField] private PlayerScoreXPData playerScoreXPData;
        [SerializeField] private bool multipleStarBlessings;
        [SerializeField, ShowIf("multipleStarBlessings")] private GainMultipleStarBlessingsRewardEventAction gainMultipleStarBlessingsRewardEventAction;

        [NonSerialized] private ClearingReward currentClearingReward;

        public override void ExecuteAction(EventButton eventButton)
        {
            playerScoreXPData.HeartsSacrificedCounter++;
            mapHandler.SetClearingReward(currentClearingReward, true);
        }

        public override bool IsEventButtonEnabled()
        {
            // At least two hearts are needed, so a player on 1 heart cannot press it.
            return playerData.CurrentPlayerHearts > 1;
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            // Unity's random state is seeded from the map handler's seed and current tracker
            // before PickRandom chooses from possibleClearingRewards.
            RandomUtilities.SetUnityEngineRandomInitStateSeed(mapHandler.GetSeedWithCurrentMapPlayerTracker());
            currentClearingReward = possibleClearingRewards.PickRandom();

            string rewardsText = "";

            // In the multi-blessing case, only the first reward name is used. It is followed on a
            // new line by the blessing action's text with its last character removed.
            if (multipleStarBlessings)
            {
                rewardsText += currentClearingReward.Rewards.First().RewardName + "\n";

                rewardsText += gainMultipleStarBlessingsRewardEventAction.GetEventButtonResultText().RemoveLast();
            }
            else
            {
                for (int i = 0; i < currentClearingReward.Rewards.Length; i++)
                {
                    rewardsText += currentClearingReward.Rewards[i].RewardName;
                    if (i < currentClearingReward.Rewards.Length - 1)
                    {
                        rewardsText += "\n";
                    }
                }
            }

            return rewardsText;
        }
    }
}
