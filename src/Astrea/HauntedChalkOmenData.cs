/*
 * Purifies enemies whose dice the player enhances. Initialize registers a delegate on the enhance
 * list that walks the enhanced dice. For each enemy-owned die whose original action value or
 * original second action value was 1, it plays feedback and purifies that die's owner by
 * ActionValue. OmenRemoved unregisters the same delegate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HauntedChalkOmenData", menuName = "Data/Battle/Omens System/Omen Data/Moonie/HauntedChalkOmenData")]
    public class HauntedChalkOmenData : OmenData
    {
        #region Variables
        [Header("Haunted Chalk")]
        [SerializeField] private MoonieOmensHandler moonieOmensHandler;
        
        /// <summary>
        /// Kept so that OmenRemoved removes the same delegate instance that Initialize added.
        /// </summary>
        private Action<List<MoonieOmensHandler.DiceInstanceEnhanced>> omenAction;
        #endregion Variables
        

        
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = diceInstancesEnhanced =>
            {

                for (int i = 0; i < diceInstancesEnhanced.Count; i++)
                {
                    // Only enemy dice count. An original value of 1 in either slot is enough, and
                    // each qualifying die purifies once.
                    if (diceInstancesEnhanced[i].DiceInstance.DiceOwnerEnum == DiceOwnerEnum.ENEMY)
                    {
                        if (diceInstancesEnhanced[i].OriginalActionValue == 1
                            || diceInstancesEnhanced[i].OriginalSecondActionValue == 1)
                        {
                            omenInstance.EnqueueOmenFeedbackAndPlay();
                            
                            diceInstancesEnhanced[i].DiceInstance.ActionOwner.GetComponent<CorruptedAnimalCorruptionStats>()
                                .Purify(ActionValue, null, CorruptionPurifyModifierEnum.NONE, false);
                            
                        }
                    }
                }
            };

            moonieOmensHandler.OnPlayerEnhanceOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            moonieOmensHandler.OnPlayerEnhanceOmenActions.Remove(omenAction);
        }
    }
}
