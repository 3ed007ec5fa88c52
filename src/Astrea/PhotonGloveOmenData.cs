/*
 * Adds a purify-amount modifier to the purify handler's start-modifier list. Given an amount, it
 * checks the battle handler's LateCurrentActionInstance. If that is a DiceInstance whose die tier
 * matches an entry in photonGloveValues, it adds that entry's bonus and shakes the omen; in every
 * other case it returns the amount unchanged. The description prints one line per configured
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using System;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PhotonGloveOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/PhotonGlove Omen Data")]
    public class PhotonGloveOmenData : OmenData
    {
        //--------------------- Visible private attributes -------------------------------
        [Header("Azimuth Ring")]
        [SerializeField] PurifyOmensHandler purifyOmensHandler;
        /// <summary>
        /// The first entry whose tier matches wins, so a tier listed twice only ever uses its first
        /// bonus.
        /// </summary>
        [SerializeField] List<PhotonGloveValues> photonGloveValues;
        /// <summary>
        /// A per-tier pair of die tier and purify bonus, edited in the inspector list.
        /// </summary>
        [System.Serializable]
        public class PhotonGloveValues
        {
            public DiceTier diceTier;
            /// <summary>
            /// Added to the incoming purify amount when the die's tier matches.
            /// </summary>
            public int purifyIncreaseAmount;
        }
        //-------------------------------------------------------------------------------

        //--------------------- Hidden attributes -------------------------
        Func<int, int> omenAction;
        //------------------------------------------------------------

        //--------------------MonoBehaviour Callbacks----------------------

        //-------------------------------------------------------------------------------

        //----------------------- Public methods --------------------------------X

        public override void Initialize(OmenInstance omenInstance)
        {
            // Stored in the field because OmenRemoved must remove this same delegate object.
            omenAction = ((int purifyAmount) =>
            {
                ActionInstance currentActionInstance = ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance;
                // If there is no current instance, or it is not a DiceInstance, the amount passes
                // through untouched.
                if (!currentActionInstance || !(currentActionInstance is DiceInstance))
                    return purifyAmount;

                DiceInstance diceInstance = currentActionInstance as DiceInstance;
                // Linear search. For example, entries (tier A, 1) and (tier B, 3) with a tier B
                // die turn a purify of 4 into 7.
                for (int i = 0; i < photonGloveValues.Count; i++)
                {
                    if (photonGloveValues[i].diceTier == diceInstance.Dice.DiceTier)
                    {
                        // Shake feedback plays only when a bonus is actually applied.
                        omenInstance.PlayOmenShakeFeedback();
                        return purifyAmount + photonGloveValues[i].purifyIncreaseAmount;
                    }
                }  
                // No matching tier, or an empty list, returns the amount unchanged with no
                // feedback.
                return purifyAmount;
            });

            purifyOmensHandler.OnPlayerDealPurifyStartModifierOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            // Removes the stored delegate, which ends the bonus.
            purifyOmensHandler.OnPlayerDealPurifyStartModifierOmenActions.Remove(omenAction);
        }

        public override string OmenConvertedDescription()
        {
            string finalText = "";
            for (int i = 0; i < photonGloveValues.Count; i++)
            {
                string diceTier = photonGloveValues[i].diceTier.GetLocalizedDiceTierWithDie();
                // The base description is a pattern with {0} = the localized tier-with-die text
                // and {1} = the bonus, formatted once per entry.
                finalText += Smart.Format(base.OmenConvertedDescription(), diceTier, photonGloveValues[i].purifyIncreaseAmount);
                // A newline goes only between entries; an empty list returns an empty string.
                if (i < photonGloveValues.Count - 1)
                    finalText += "\n";
            }
            return finalText;
        }

        //-----------------------------------------------------------------------

        //----------------------- Private methods --
    }
}
