/*
 * Hooks for dice convert and enhance omens, plus a lunar singularity multiplier, sit on this
 * ScriptableObject asset. Convert and enhance events go to every delegate in their lists, in
 * order. The multiplier query returns the hook's value, or 1 when no hook is assigned. ResetSO
 * empties both lists and clears the multiplier hook.
 */
using System;
using System.Collections.Generic;
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MoonieOmensHandler", menuName = "Data/Battle/Omens System/Handlers/MoonieOmensHandler", order = 0)]
    public class MoonieOmensHandler : OmensHandler
    {
        /// <summary>
        /// Bundles an enhanced dice instance with the two action values stored beside it at
        /// construction, so enhance hooks get those values along with the instance.
        /// </summary>
        public class DiceInstanceEnhanced
        {
            public DiceInstance DiceInstance;
            public int OriginalActionValue;
            public int OriginalSecondActionValue;
            
            public DiceInstanceEnhanced(DiceInstance DiceInstance, int OriginalActionValue, int OriginalSecondActionValue)
            {
                this.DiceInstance = DiceInstance;
                this.OriginalActionValue = OriginalActionValue;
                this.OriginalSecondActionValue = OriginalSecondActionValue;
            }
        }

        [NonSerialized] public List<Action<List<DiceInstance>>> OnPlayerConvertOmenActions = new List<Action<List<DiceInstance>>>();
        [NonSerialized] public List<Action<List<DiceInstanceEnhanced>>> OnPlayerEnhanceOmenActions = new List<Action<List<DiceInstanceEnhanced>>>();
        [NonSerialized] public Func<DiceInstance, int> LunarSingularityOmenAction;
        
        public void ActivateConvertOmens(List<DiceInstance> diceInstances)
        {
            for (var i = 0; i < OnPlayerConvertOmenActions.Count; i++)
            {
                OnPlayerConvertOmenActions[i].Invoke(diceInstances);
            }
        }
        
        /// <summary>
        /// Every hook receives the same list instance, so edits one hook makes are visible to the
        /// later ones.
        /// </summary>
        public void ActivateEnhanceOmens(List<DiceInstanceEnhanced> DiceInstancesEnhanced)
        {
            for (var i = 0; i < OnPlayerEnhanceOmenActions.Count; i++)
            {
                OnPlayerEnhanceOmenActions[i].Invoke(DiceInstancesEnhanced);
            }
        }
        
        /// <summary>
        /// Returns 1 when no hook is assigned, the neutral factor, so a caller that multiplies by
        /// the result keeps its value. An assigned hook chooses the factor for each instance.
        /// </summary>
        public int IsLunarSingularityActiveGetMultiplier(DiceInstance diceInstance)
        {
            if (LunarSingularityOmenAction != null)
            {
                return LunarSingularityOmenAction.Invoke(diceInstance);
            }

            return 1;
        }
        
        public override void ResetSO()
        {
            OnPlayerEnhanceOmenActions.Clear();
            OnPlayerConvertOmenActions.Clear();
            LunarSingularityOmenAction = null;
        }
    }
}
