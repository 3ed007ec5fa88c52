/*
 * Initializing this modifier copies its configured dice clearing reward onto the run modifiers
 * manager, replacing any reward set before; an unassigned field stores null.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    /// <summary>
    /// Only specific chest run modifier.
    /// </summary>
    [CreateAssetMenu(fileName = "OnlySpecificChestRunModifier", menuName = "Data/RunModifiers/OnlySpecificChestRunModifier", order = 0)]
    public class OnlySpecificChestRunModifier : RunModifier
    {
        [SerializeField] private DiceClearingReward diceClearingReward = null;

        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.OnlySpecificChestRunModifierDiceClearingReward = diceClearingReward;
        }
    }
}
