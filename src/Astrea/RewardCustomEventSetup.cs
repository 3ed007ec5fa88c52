/*
 * Sets up a reward event scene by registering the event's clearing reward on the map handler, then
 * handing scene setup to the assigned RewardSetup.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RewardCustomEventSetup", menuName = "Data/BattleSceneSetups/Events/RewardCustomEventSetup")]
    public class RewardCustomEventSetup : CustomEventSetup
    {
        [Header("Battle Setup")]
        [SerializeField] RewardSetup rewardSetup;
        [SerializeField] ClearingReward eventClearingReward;
        public ClearingReward EventClearingReward => eventClearingReward;


        [SerializeField] MapHandler mapHandler;

        /// <summary>
        /// The base CustomEventSetup.SetupScene is not called here; only the reward setup builds
        /// the scene.
        /// </summary>
        public override void SetupScene()
        {
            mapHandler.SetClearingReward(eventClearingReward, false);

            rewardSetup.SetupScene();
        }
    }
}
