/*
 * Sets up the pooled prop as a shrine, passing the button setup asset that defines its choices.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShrineClearingReward", menuName = "Data/Rewards/ShrineClearingReward", order = 0)]
    public class ShrineClearingReward : ClearingReward
    {
        [Header("Shrine Clearing Reward")]
        [SerializeField] private ButtonCustomEventSetup buttonCustomEventSetup;

        protected override void InitializePropPrefab(GameObject rewardPropGameObject)
        {
            rewardPropGameObject.GetComponent<ShrineProp>().Initialize(buttonCustomEventSetup);
        }
    }
}
