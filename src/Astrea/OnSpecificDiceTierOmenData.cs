/*
 * Activates the omen when a die of the configured tier is used. activateOmenBeforeActionCasted
 * decides whether that happens before or after the die's action is cast, because it picks the
 * handler list for both subscribing and unsubscribing. The reaction from GetOmenAction ignores
 * other tiers. With the counter enabled, it plays feedback on the use that completes the count and
 * starts blinking one use earlier; it then calls ActivateOmen and refreshes the counter. Without
 * the counter, it calls ActivateOmen and plays feedback on every use. Subclasses replace
 * GetOmenAction to change this flow.
 */
using System;
using System.Collections.Generic;
using GalreNia;
using GalreNia.LocalizationCore;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    
    [CreateAssetMenu(fileName = "OnSpecificDiceTierOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnSpecificDiceTierOmenData")]
    public class OnSpecificDiceTierOmenData : OmenData
    {
        #region Variables
        private const string everyXDiceTierPlayedID = "EveryXDiceTierPlayed";
        
        [Header("OnSpecificDiceTier Omen")]
        [SerializeField] private MiscOmensHandler miscOmensHandler;
        [SerializeField] protected DiceTier diceTier;
        /// <summary>
        /// Must not change between Initialize and OmenRemoved, since both read it to pick the same
        /// list.
        /// </summary>
        [SerializeField] private bool activateOmenBeforeActionCasted;

        protected Action<DiceTier> omenAction;
        #endregion Variables


        
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = GetOmenAction(omenInstance);

            if (activateOmenBeforeActionCasted)
                miscOmensHandler.OnSpecificDiceUsedBeforeCastActions.Add(omenAction);
            else
                miscOmensHandler.OnSpecificDiceUsedActions.Add(omenAction);
        }

        protected virtual Action<DiceTier> GetOmenAction(OmenInstance omenInstance)
        {
            return diceTierToCompare =>
            {
                if (diceTierToCompare == diceTier)
                {
                    if (EnableOmenCounter)
                    {
                        // Both checks read counter before ActivateOmen runs. With TriggerAmount 3,
                        // counter 2 marks the triggering use and counter 1 marks the use before
                        // it.
                        if (OmenTriggered())
                        {
                            omenInstance.EnqueueOmenFeedbackAndPlay();
                            omenInstance.StopBlinkingFeedback();
                        }
                        else if (OmenAboutToTrigger())
                        {
                            omenInstance.PlayBlinkingFeedback();
                        }
                    }

                    ActivateOmen();
                    
                    // Without the counter, feedback is queued after the activation rather than
                    // before it.
                    if (EnableOmenCounter)
                        omenInstance.UpdateOmenCounter();
                    else
                        omenInstance.EnqueueOmenFeedbackAndPlay();
                }
            };
        }

        protected bool OmenTriggered()
        {
            return counter == TriggerAmount - 1;
        }
        
        protected bool OmenAboutToTrigger()
        {
            return counter == TriggerAmount - 2;
        }

        public override void OmenRemoved()
        {
            if (activateOmenBeforeActionCasted)
                miscOmensHandler.OnSpecificDiceUsedBeforeCastActions.Remove(omenAction);
            else
                miscOmensHandler.OnSpecificDiceUsedActions.Remove(omenAction);
        }

        public override string OmenConvertedDescription()
        {
            string localizedStatement = "";
            string diceTierWithDieLocalized = diceTier.GetLocalizedDiceTierWithDie();

            // The counter version formats TriggerAmount and the tier into the every-X text; the
            // other version formats only the tier.
            if (EnableOmenCounter)
            {
                localizedStatement = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(everyXDiceTierPlayedID);
                localizedStatement = Smart.Format(localizedStatement, TriggerAmount, diceTierWithDieLocalized);
            }
            else
            {
                localizedStatement = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedWheneverYouPlayA();
                localizedStatement = Smart.Format(localizedStatement, diceTierWithDieLocalized);
            }
            
            return localizedStatement + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + base.OmenConvertedDescription();
        }
    }
}
