/*
 * Activates each time a die of the configured tier is used, through a delegate registered on the
 * misc handler. The instance is enrolled in the start-turn restart list. When the counter reaches
 * zero, the omen marks itself used, hides its counter and plays feedback. Until then, each
 * activation refreshes the counter display. Removal takes both registrations out again.
 */
using System;
using System.Collections.Generic;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.Localization;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnRestartCounterStartTurnDiceTierOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnRestartCounterStartTurnDiceTierOmenData")]
    public class OnRestartCounterStartTurnDiceTierOmenData : OmenData
    {
        [Header("OnRestartCounterStartTurnDiceTier Omen")]
        [SerializeField]
        private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;
        [SerializeField]
        private MiscOmensHandler miscOmensHandler;
        [SerializeField]
        private DiceTier diceTier;
        [NonSerialized]
        private OmenInstance omenInstance;

        /// <summary>
        /// Stored in a field so OmenRemoved removes the same delegate that Initialize added.
        /// </summary>
        protected Action<DiceTier> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            // The instance is kept in a non-serialized field for the matching removal.
            startBattleStartEndTurnOmensHandler.RestartStartTurnOmens.Add(omenInstance);
            this.omenInstance = omenInstance;
            
            omenAction = diceTierToCompare =>
            {
                if (AlreadyUsed) return;
                
                // Uses of any other tier are ignored. Tiers are compared with ==.
                if (diceTierToCompare == diceTier)
                {
                    ActivateOmen();
                    
                    // For example, if the counter reaches 0 on this use, the omen is marked used
                    // and the counter refresh below is skipped.
                    if (counter == 0)
                    {
                        ToggleAlreadyUsed(true);
                        omenInstance.ToggleOmenCounter(false);
                        omenInstance.EnqueueOmenFeedbackAndPlay();
                    }

                    if (!AlreadyUsed)
                    {
                        omenInstance.UpdateOmenCounter();
                    }
                }
            };
            // Added once per Initialize, so a second Initialize without removal would register a
            // second delegate.
            miscOmensHandler.OnSpecificDiceUsedActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            startBattleStartEndTurnOmensHandler.RestartStartTurnOmens.Remove(omenInstance);
            miscOmensHandler.OnSpecificDiceUsedActions.Remove(omenAction);
        }
    }
}
