/*
 * Map node asset that stores a clearing reward's name in the node data. GetNodeData reads the
 * reward through the virtual GetClearingReward, so subclasses can replace it.
 */
using UnityEngine;
using Astrea.RunModifiers;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RewardLocation", menuName = "Data/Map/Reward Location")]
    public class RewardLocation : Location
    {
        [Header("Rewards")]
        [SerializeField] protected ClearingReward clearingReward;
        public ClearingReward ClearingReward => clearingReward;

        public override NodeData GetNodeData()
        {
            return new NodeData() { NodeEnum = NodeEnum.REWARD, Reward = GetClearingReward().name };
        }

        public virtual ClearingReward GetClearingReward()
        {
            // A dice reward gives way to the run-modifier manager's specific chest reward when
            // that reward is set; other reward types are returned unchanged.
            if (clearingReward is DiceClearingReward && ReferenceSingleton<RunModifiersManager>.Instance.OnlySpecificChestRunModifierDiceClearingReward != null )
            {
                return ReferenceSingleton<RunModifiersManager>.Instance.OnlySpecificChestRunModifierDiceClearingReward;
            }
           
            return clearingReward;
        }
    }
}
