/*
 * Supplies the callback that the AstriumActivatedOmenData base registers with the Orion omens
 * handler. When that callback is invoked, it activates this omen's configured effect and then
 * queues the omen's feedback.
 */
using System;
using UnityEngine;
using GalreNia.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AstriumActivatedActionOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/AstriumActivatedAction Omen Data")]
    public class AstriumActivatedActionOmenData : AstriumActivatedOmenData
    {
        //--------------------- Visible private attributes -------------------------------
        //-------------------------------------------------------------------------------
        //--------------------- Hidden attributes -------------------------
        //------------------------------------------------------------
        //----------------------- Public methods --------------------------------X
        protected override Action GetOmenAction(OmenInstance omenInstance)
        {
            // Built once per Initialize. The closure captures omenInstance because the handler
            // only sees a parameterless Action.
            return () =>
            {
                // The effect runs first, with a null argument, before any feedback is queued.
                ActivateOmen(null);
                omenInstance.EnqueueOmenFeedbackAndPlay();
            };
        }


        //-----------------------------------------------------------------------
        //----------------------- Private methods --
    }
}
