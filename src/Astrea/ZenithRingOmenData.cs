/*
 * Adds a purify modifier that, while the player's current corruption is exactly 6, queues feedback
 * and adds ActionValue to each purify the player deals. It also installs a feedback callback that
 * blinks the omen when a reported corruption is 6 and stops the blinking for any other value. The
 * player's CorruptionStats is looked up once in Initialize and cached. OmenRemoved removes the
 * modifier and clears the feedback slot.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ZenithRingOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/ZenithRing Omen Data")]
    public class ZenithRingOmenData : OmenData
    {
        /// <summary>
        /// Localization key for the additional-purify sentence.
        /// </summary>
        private const string dealAdditionalPurifyID = "DealAdditionalPurify";

        //--------------------- Visible private attributes -------------------------------
        [Header("Zenith Ring")]
        [SerializeField] PurifyOmensHandler purifyOmensHandler;
        /// <summary>
        /// Must already hold the player object when Initialize runs.
        /// </summary>
        [SerializeField] GalreNia.Variables.GameObjectReference playerGameObjectReference;
        //-------------------------------------------------------------------------------

        //--------------------- Hidden attributes -------------------------
        Func<int, int> omenAction;
        /// <summary>
        /// Set in Initialize and read by the modifier on every purify.
        /// </summary>
        CorruptionStats playerCorruptionStats;
        //------------------------------------------------------------

        //--------------------MonoBehaviour Callbacks----------------------

        //-------------------------------------------------------------------------------

        //----------------------- Public methods --------------------------------X

        public override void Initialize(OmenInstance omenInstance)
        {
            // Cached once, so a later change of the referenced player object is not followed.
            playerCorruptionStats = playerGameObjectReference.value.GetComponent<CorruptionStats>();

            // Stored because OmenRemoved must remove this same delegate from the list.
            omenAction = ((int purifyAmount) =>
            {
                // Exact equality with 6. For example, corruption 6 and ActionValue 2 turn a purify
                // of 3 into 5, while 5.9 or 7 leave it at 3.
                if (playerCorruptionStats.CurrentCorruption == 6f)
                {
                    // Feedback is queued on every boosted purify, not once per state change.
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    return purifyAmount + ActionValue;
                }
                return purifyAmount; 
            });

            purifyOmensHandler.OnPlayerDealPurifyStartModifierOmenActions.Add(omenAction);

            // Reacts to the corruption value passed in, not to the cached stats.
            purifyOmensHandler.ZenithRingFeedbackAction = (float playerCurrentCorruption) =>
            {
                if(playerCurrentCorruption == 6f)
                {
                    omenInstance.PlayBlinkingFeedback();
                    return;
                }
                // Any value other than 6 stops the blinking, so this runs on every such report.
                omenInstance.StopBlinkingFeedback();
            };
        }

        public override void OmenRemoved()
        {
            purifyOmensHandler.OnPlayerDealPurifyStartModifierOmenActions.Remove(omenAction);
            // Clears the feedback slot along with the modifier so no blinking call reaches this
            // asset after removal.
            purifyOmensHandler.ZenithRingFeedbackAction = null;
        }

        public override string OmenConvertedDescription()
        {
            base.OmenConvertedDescription();
            // Returns the base description, a localized space, then the DealAdditionalPurify text
            // for ActionValue.
            return base.OmenConvertedDescription() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + GetDealAdditionalPurifyLocalizedDescription(ActionValue);
        }

        /// <summary>
        /// Public, so the same sentence can be built for any amount; {0} of the
        /// DealAdditionalPurify pattern receives additionalPurifyAmount.
        /// </summary>
        public string GetDealAdditionalPurifyLocalizedDescription(int additionalPurifyAmount)
        {
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(dealAdditionalPurifyID), additionalPurifyAmount);
        }

        

        //-----------------------------------------------------------------------

        //----------------------- Private methods --
    }
}
