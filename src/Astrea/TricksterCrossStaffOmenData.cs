/*
 * Reacts to rerolls by activating the omen on the action owner of each enemy-owned rerolled die,
 * playing feedback before each activation. Player dice are skipped. The description puts the raw
 * localized description before the base description.
 */
using System;
using System.Collections.Generic;
using GalreNia;
using GalreNia.LocalizationCore;
using UnityEngine;

namespace Astrea
{
    
    [CreateAssetMenu(fileName = "TricksterCrossStaffOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/TricksterCrossStaffOmenData")]
    public class TricksterCrossStaffOmenData : OnRerollOmenData
    {
        protected override Action<List<DiceInstance>> InitializeOmenAction(OmenInstance omenInstance)
        {
            return diceInstances =>
            {
                for (int i = 0; i < diceInstances.Count; i++)
                {
                    // Three enemy dice in one reroll give three separate activations, each aimed
                    // at its own die's owner.
                    if (diceInstances[i].DiceOwnerEnum == DiceOwnerEnum.ENEMY)
                    {
                        omenInstance.EnqueueOmenFeedbackAndPlay();
                        ActivateOmen(diceInstances[i].ActionOwner);
                    }
                }
            };
        }
        
        public override string OmenConvertedDescription()
        {
            return GetOmenRawLocalizedDescription() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() +
                   
                   base.OmenConvertedDescription();
        }
    }
}
