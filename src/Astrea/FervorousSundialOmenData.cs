/*
 * Places a callback in the Sothis handler's FervorousSundialOmenAction slot and clears it on
 * removal. When invoked, the callback queues the omen's feedback and then activates the omen's
 * configured effect. The description fits the battle action's text into the omen's raw localized
 * pattern.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "FervorousSundialOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/FervorousSundialOmenData")]
    public class FervorousSundialOmenData : OmenData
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
            // Assignment, so only the closure from the latest Initialize is kept.
            sothisOmensHandler.FervorousSundialOmenAction = () =>
            {
                // Feedback is queued before ActivateOmen, the reverse of the order in the Astrium
                // action omen.
                omenInstance.EnqueueOmenFeedbackAndPlay();
                ActivateOmen(null);
            };
        }

        public override void OmenRemoved()
        {
            // Emptying the slot stops further triggers from reaching this asset.
            sothisOmensHandler.FervorousSundialOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // {0} is the battle-action description, lowercased so it reads mid-sentence.
            return Smart.Format(GetOmenRawLocalizedDescription(), GetOmenConvertedDescriptionBattleAction().LowercaseFirst());
        }

        //-----------------------------------------------------------------------

        //----------------------- Private methods --
    }
}
