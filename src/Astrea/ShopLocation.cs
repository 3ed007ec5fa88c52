/*
 * Map node asset for a shop whose node data carries its clearing reward's name directly, without
 * the run-modifier substitution that RewardLocation applies.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShopLocation", menuName = "Data/Map/Shop Location")]
    public class ShopLocation : Location
    {
        [Header("Rewards")]
        [SerializeField] ClearingReward clearingReward;
        public ClearingReward ClearingReward => clearingReward;

        public override NodeData GetNodeData()
        {
            return new NodeData() { NodeEnum = NodeEnum.SHOP, Reward = clearingReward.name };
        }
    }
}
