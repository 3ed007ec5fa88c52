/*
 * Hooks a feedback-only callback into the Sothis handler's EtherealPlumeOmenAction slot. When the
 * handler invokes the slot, this omen's feedback is queued and played; no effect is activated in
 * this class. OmenRemoved empties the slot.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EtherealPlumeOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/EtherealPlumeOmenData")]
    public class EtherealPlumeOmenData : OmenData
    {
        //--------------------- Visible private attributes -------------------------------
        [Header("Bone Khopesh Omen")]
        [SerializeField] SothisOmensHandler sothisOmensHandler;
        //-------------------------------------------------------------------------------

        //--------------------- Hidden attributes -------------------------
        protected Action omenAction;
        //------------------------------------------------------------

        //--------------------MonoBehaviour Callbacks----------------------

        //-------------------------------------------------------------------------------

        //----------------------- Public methods --------------------------------X

        public override void Initialize(OmenInstance omenInstance)
        {
            // The handler sees only a parameterless Action; omenInstance reaches it through the
            // closure.
            omenAction = () =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
            };

            // Assignment replaces any earlier callback, so the slot holds one Ethereal Plume
            // callback at a time.
            sothisOmensHandler.EtherealPlumeOmenAction = omenAction;
        }


        public override void OmenRemoved()
        {
            // Sets the slot to null whichever closure it currently holds.
            sothisOmensHandler.EtherealPlumeOmenAction = null;
        }

        //-----------------------------------------------------------------------

        //----------------------- Private methods --
    }
}
