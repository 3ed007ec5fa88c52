/*
 * Places a feedback-only callback in the Sothis handler's HourglassModuleOmenAction slot and
 * clears it on removal. No effect is activated in this class; the callback only queues and plays
 * this omen's feedback when the handler invokes the slot.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HourglassModuleOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/HourglassModuleOmenData")]
    public class HourglassModuleOmenData : OmenData
    {
        //--------------------- Visible private attributes -------------------------------
        [Header("HiveModule Omen")]
        [SerializeField] protected SothisOmensHandler sothisOmensHandler;
        //-------------------------------------------------------------------------------

        //--------------------- Hidden attributes -------------------------
        //------------------------------------------------------------

        //--------------------MonoBehaviour Callbacks----------------------

        //-------------------------------------------------------------------------------

        //----------------------- Public methods --------------------------------X

        public override void Initialize(OmenInstance omenInstance)
        {
            // Assignment replaces any earlier callback, so the slot holds one closure at a time.
            sothisOmensHandler.HourglassModuleOmenAction = () =>
            {
                // The closure captures omenInstance so the handler can play feedback with no
                // arguments.
                omenInstance.EnqueueOmenFeedbackAndPlay();
            };
        }

        public override void OmenRemoved()
        {
            // Sets the slot to null whichever closure it currently holds.
            sothisOmensHandler.HourglassModuleOmenAction = null;
        }

        //-----------------------------------------------------------------------

        //----------------------- Private methods --
    }
}
