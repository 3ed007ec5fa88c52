/*
 * Initializing this modifier switches on the double star shards flag of the shared run modifiers
 * manager; repeated calls leave the same true value.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    /// <summary>
    /// Double star shards run modifier.
    /// </summary>
    [CreateAssetMenu(fileName = "DoubleStarShardsRunModifier", menuName = "Data/RunModifiers/DoubleStarShardsRunModifier", order = 0)]
    public class DoubleStarShardsRunModifier : RunModifier
    {
        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.DoubleStarShardsRunModifierActive = true;
        }
    }
}
