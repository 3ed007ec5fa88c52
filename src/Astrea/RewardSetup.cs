using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Scene setup of reward nodes: shows the node's reward prop (chest, shrine) and, when the
    /// clearing reward holds rewards, hands them out one after another through the end of battle
    /// state once the prop had time to play.
    /// </summary>
    [CreateAssetMenu(fileName = "RewardSetup", menuName = "Data/BattleSceneSetups/RewardSetup", order = 0)]
    public class RewardSetup : BattleSceneSetup
    {
        [SerializeField] private VoidEvent OnDisableTurnCounterText;
        [SerializeField] private float delayToGetRewards = 1.5f;

        public override void SetupScene()
        {
            base.SetupScene();

            OnDisableTurnCounterText.Raise();

            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();

            ClearingReward clearingReward = mapHandler.CurrentReward;
            if (clearingReward == null)
            {
                return;
            }

            clearingReward.InstantiatePropPrefab();

            // A reward without rewards of its own (a shrine) waits for its prop's choices.
            if (clearingReward.Rewards.Length == 0)
            {
                return;
            }

            float delay = ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation ? 0f : delayToGetRewards;
            InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, delay, () =>
            {
                ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
            });
        }
    }
}
