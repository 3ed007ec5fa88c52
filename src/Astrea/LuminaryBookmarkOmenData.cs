/*
 * Purifies enemies whose dice the player converts. The reaction it hands to ConvertOmenData loops
 * over the converted dice. For each enemy-owned die, it purifies the die's action owner by
 * ActionValue and then plays the omen feedback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    
    [CreateAssetMenu(fileName = "LuminaryBookmarkOmenData", menuName = "Data/Battle/Omens System/Omen Data/Moonie/LuminaryBookmarkOmenData")]
    public class LuminaryBookmarkOmenData : ConvertOmenData
    {
        protected override Action<List<DiceInstance>> InitializeOmenAction(OmenInstance omenInstance)
        {
            return diceInstances =>
            {
                for (int i = 0; i < diceInstances.Count; i++)
                {
                    // Player dice are skipped, so two enemy dice among the converted ones give two
                    // purifies and two feedback plays.
                    if (diceInstances[i].DiceOwnerEnum == DiceOwnerEnum.ENEMY)
                    {
                        diceInstances[i].ActionOwner.GetComponent<CorruptionStats>()
                            .Purify(ActionValue, null, CorruptionPurifyModifierEnum.NONE, false);

                        omenInstance.EnqueueOmenFeedbackAndPlay();
                    }
                }
            };
        }
    }
}
