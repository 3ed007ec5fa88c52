/*
 * Runs a counted effect from the Hevelius handler's EnergyAbsorber slot until its counter reaches
 * zero. Initialize adds the OmenInstance to the handler's RestartStartTurnOmens list and installs
 * the callback. OmenRemoved removes both, using the instance stored in the field. Once the omen is
 * spent, the callback returns at once on every later call while AlreadyUsed stays true.
 */
using GalreNia;
using System;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EnergyAbsorberOmenData", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/EnergyAbsorber Omen Data")]
    public class EnergyAbsorberOmenData : OmenData
    {
        [Header("Energy Absorber Omen")]
        [SerializeField]
        private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;

        [SerializeField]
        private HeveliusOmensHandler heveliusOmensHandler;

        [NonSerialized]
        private OmenInstance omenInstance;

        [NonSerialized]
        protected Action omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.startBattleStartEndTurnOmensHandler.RestartStartTurnOmens.Add(omenInstance);
            this.omenInstance = omenInstance;
            this.omenAction = () =>
            {
                // A spent omen does nothing until something clears AlreadyUsed.
                if(this.AlreadyUsed == true)
                {
                    return;
                }
                // Feedback depends on the counter before ActivateOmen runs: with TriggerAmount 3
                // it plays only when the counter is 2.
                if(this.OmenWillTrigger() == true)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                }
                this.ActivateOmen();
                // A counter of zero after activation marks the omen used and hides its counter.
                // Otherwise the displayed counter is refreshed.
                if(this.counter == 0)
                {
                    this.ToggleAlreadyUsed(true);
                    omenInstance.ToggleOmenCounter(false);
                }
                if(this.AlreadyUsed == false)
                {
                    omenInstance.UpdateOmenCounter();
                }
            };

            this.heveliusOmensHandler.EnergyAbsorberOmenAction = this.omenAction;
        }

        private bool OmenWillTrigger()
        {
            return (this.TriggerAmount - 1) == this.counter;
        }

        public override void OmenRemoved()
        {
            this.startBattleStartEndTurnOmensHandler.RestartStartTurnOmens.Remove(this.omenInstance);
            this.heveliusOmensHandler.EnergyAbsorberOmenAction = null;
        }
    }
}
