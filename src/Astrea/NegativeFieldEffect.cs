/*
 * Redirects incoming corruption to one randomly chosen companion that is not defeated. It returns
 * false when no companion is active or every active one is defeated, and true after corrupting
 * one.
 */
using System.Collections.Generic;
using GalreNia;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "NegativeFieldEffect", menuName = "Data/Battle/Effects/Hevelius/NegativeField Effect")]
    public class NegativeFieldEffect : Effect
    {
        [Header("Negative Field Effect")]
        [SerializeField] private CurrentCompanions currentCompanions;

        public bool RedirectCorruption(UnitEffects unitEffects, int corruptAmount, GameObject source)
        {
            if (currentCompanions.ActiveCompanions.Count == 0)
            {
                return false;
            }
            
            // Defeated companions are filtered out first, so the random pick only lands on ones
            // that can take corruption.
            List<CorruptionStats> cachedCompanions = new List<CorruptionStats>();
            
            for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
            {
                CorruptionStats companionStats = currentCompanions.ActiveCompanions[i].GetComponent<CorruptionStats>();;
                
                if (companionStats.IsDefeated())
                {
                    continue;
                }
                
                cachedCompanions.Add(companionStats);
            }
            
            if (cachedCompanions.Count == 0)
            {
                // No activation feedback plays when no companion can take the corruption.
                return false;
            }
            
            //Activated Effect sound and animation
            unitEffects.IsEffectActive(this, true);
            
            //Companions corrupt

            cachedCompanions.PickRandom().Corrupt(corruptAmount, source);
            
            return true;
        }
    }
}
