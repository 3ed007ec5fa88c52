/*
 * Shared asset holding the modifiers chosen for a run next to the list of all available ones.
 * InitializeRunModifiers calls Initialize on each active modifier in list order.
 * ResetToStartRunState clears only the stored chest reward.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.RunModifiers
{
    /// <summary>
    /// Run modifier handler.
    /// </summary>
    [CreateAssetMenu(fileName = "RunModifierHandler", menuName = "Data/RunModifiers/RunModifierHandler", order = 0)]
    public class RunModifiersHandler : ScriptableObject
    {
        [Header("Active")]
        public List<RunModifier> ActiveRunModifiers = new List<RunModifier>();
        [Header("List")]
        public List<RunModifier> AllRunModifiersList = new List<RunModifier>();

        [HideInInspector] public DiceClearingReward OnlySpecificChestRunModifierDiceClearingReward = null;
        
        public void InitializeRunModifiers()
        {
            // A modifier listed twice is initialized twice.
            for (int i = 0; i < ActiveRunModifiers.Count; i++)
            {
                ActiveRunModifiers[i].Initialize();
            }
        }

        public void ResetToStartRunState()
        {
            OnlySpecificChestRunModifierDiceClearingReward = null;
        }
    }
}
