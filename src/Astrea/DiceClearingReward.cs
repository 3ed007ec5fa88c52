/*
 * Sets up the pooled prop as a chest by passing the chest skeleton data and the golden flag to
 * ChestRewardProp.InitializeChest. That call starts the open animation, since it leaves
 * corruptedChestBattle at its default of false.
 */
using UnityEngine;
using Spine.Unity;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DiceClearingReward", menuName = "Data/Rewards/DiceClearingReward", order = 0)]
    public class DiceClearingReward : ClearingReward
    {
        [Header("DiceClearingReward")]
        [SerializeField] private SkeletonDataAsset chestSkeletonDataAsset;
        [SerializeField] private bool epicDie;
        
        protected override void InitializePropPrefab(GameObject rewardPropGameObject)
        {
            rewardPropGameObject.GetComponent<ChestRewardProp>().InitializeChest(chestSkeletonDataAsset,
                epicDie);
        }
    }
}
