/*
 * Effect on a sentinel corrupted animal that mirrors a linked effect onto the current corruption
 * source. Initialize adds the linked effect to the source with the same amount. RemoveEffect
 * removes it or decreases it by the removed amount, unless the check is enabled and another
 * sentinel still holds this effect. The description names the sentinel, the corruption source and
 * the linked effect's name, taken from the live units when an owner is given and from localized
 * defaults otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea {
    [CreateAssetMenu(fileName = "CorruptionLinkEffect", menuName = "Data/Battle/Effects/Enemy/CorruptionLink Effect")]
    public class CorruptionLinkEffect : Effect
    {
        private const string corruptedLinkWhileSentinelActiveID = "CorruptedLinkWhileSentinelActive";
        private const string corruptedSentinelID = "CorruptedSentinel";
        private const string corruptedAssistantID = "CorruptedAssistant_N";
        [Header("Corruption Link")]
        [SerializeField] private CorruptionSourceCorruptionLinkEffect effect;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        /// <summary>
        /// When set, removal is skipped while another sentinel still has this effect active.
        /// </summary>
        [SerializeField] private bool checkIfOtherSentinelWithSameEffect;

        public string CorruptedSentinelID { get => corruptedSentinelID; }
        public string CorruptedAssistantID { get => corruptedAssistantID; }

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string localizedDescription = localizationManager.GetLocalizedString(corruptedLinkWhileSentinelActiveID);
            string corruptedSentinelText = "Corrupted Sentinel";
            string corruptedCorruptionSourceText = "Corrupted Assembler";


            // An owner named CorruptedAssistant is shown by its own localized name; any other
            // owner gets the generic sentinel string.
            if(effectOwner != null)
            {
                CorruptedAnimalData corruptedAnimalData = effectOwner.GetComponent<CorruptedAnimalInitializer>().CorruptedAnimalData;
                if(corruptedAnimalData.CorruptedAnimalName == "CorruptedAssistant")
                {
                    corruptedSentinelText = corruptedAnimalData.GetLocalizedName();
                }
                else
                {
                    corruptedSentinelText = localizationManager.GetLocalizedString(corruptedSentinelID);
                }
                corruptedCorruptionSourceText = currentCorruptedAnimals.GetCorruptionSource().GetComponent<CorruptedAnimalInitializer>().CorruptedAnimalData.GetLocalizedName();
            }
            else
            {
                corruptedSentinelText = localizationManager.GetLocalizedString(corruptedSentinelID);
                corruptedCorruptionSourceText = localizationManager.GetLocalizedString("CorruptedAssembler_N");
            }
            // With no value, the amount placeholder {2} and the space before it are dropped and
            // {3} is renumbered to {2}, so three arguments fill the text; e.g. "gains {2} {3}"
            // becomes "gains {2}" with the effect name.
            if (amount == EffectsValues.NO_VALUE)
            {
                localizedDescription = Smart.Format(localizedDescription
                    .Replace(" {2}", "")
                    .Replace("{2}", "")
                    .Replace("{3}", "{2}"),
                    corruptedSentinelText, corruptedCorruptionSourceText, effect.Effect.GetEffectName());
            }
            else
            {
                localizedDescription = Smart.Format(localizedDescription, corruptedSentinelText, corruptedCorruptionSourceText, amount, effect.Effect.GetEffectName());
            }

            return localizedDescription;
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // The source receives the same amount this sentinel starts with.
            currentCorruptedAnimals.GetCorruptionSource().GetComponent<UnitEffects>().AddEffect(this.effect, effectAmount, true, true);            
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            Debug.Log("CORRUPTION LINK: " + effect.name + " " + effectAmount);
            if (checkIfOtherSentinelWithSameEffect)
            {
                List<GameObject> allSentinelCorruptedAnimals = currentCorruptedAnimals.GetCorruptedAnimalsNotCorruptionSource();
                // Only other units count: the owner itself is skipped, so a lone sentinel goes on
                // to removal.
                for (int i = 0; i < allSentinelCorruptedAnimals.Count; i++)
                {
                    if (allSentinelCorruptedAnimals[i] != effectOwner && allSentinelCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsEffectActive(this, false, true))
                    {
                        //Another sentinel has the effect active, we don't remove the corruption link from corruption source
                        return;
                    }
                }
            }
            // With HideEffectValue set, the whole effect is removed from the source; otherwise
            // effectAmount is subtracted from it, e.g. 5 minus 2 leaves 3. A missing source is
            // skipped in both cases.
            if (HideEffectValue)
            {
                Debug.Log("CORRUPTION LINK HIDE EFFECT VALUE: " + effect.name + " " + effectAmount);
                GameObject corruptionSource = currentCorruptedAnimals.GetCorruptionSource();
                if(corruptionSource != null)
                {
                    corruptionSource.GetComponent<UnitEffects>().RemoveEffect(this.effect);
                }
            }
            else
            {
                GameObject corruptionSource = currentCorruptedAnimals.GetCorruptionSource();
                if (corruptionSource != null)
                {
                    corruptionSource.GetComponent<UnitEffects>().DecreaseEffect(this.effect, effectAmount, true);
                }
            }
        }
    }
}
