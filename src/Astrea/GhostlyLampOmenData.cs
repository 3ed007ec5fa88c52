/*
 * Adds a callback to the Sothis handler's OnPlayerCorruptAfflictionSingleTimeOmenActions list.
 * When the afflicted amount passes the base class's IsMinimunCorruptAmount check, the callback
 * plays feedback and raises Soul Heat by 1. The delegate is stored so that OmenRemoved can take
 * the same object back out of the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GhostlyLampOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/GhostlyLamp Omen Data")]
    public class GhostlyLampOmenData : OnPlayerCorruptAfflictionOmenData
    {
        //--------------------- Visible private attributes -------------------------------
        [Header("Ghostly Lamp Omen Data")]
        [SerializeField] SoulHeat soulHeat;

        //-------------------------------------------------------------------------------
        System.Action<int> omenAction;


        //--------------------- Hidden attributes -------------------------
        //------------------------------------------------------------

        //--------------------MonoBehaviour Callbacks----------------------
        //-------------------------------------------------------------------------------

        //----------------------- Public methods --------------------------------X

        public override void Initialize(OmenInstance omenInstance)
        {
            // Rebuilt on every Initialize; the field keeps the newest one for removal.
            omenAction = (int corruptAfflictionAmount) =>
            {
                // Amounts that fail the minimum check produce neither feedback nor a Soul Heat
                // change.
                if (IsMinimunCorruptAmount(corruptAfflictionAmount))
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    // A fixed +1 for each qualifying affliction, the same 1 that the description
                    // prints.
                    soulHeat.ModifySoulHeat(1);
                }
            };

            // sothisOmensHandler is not declared in this class, so it is inherited from
            // OnPlayerCorruptAfflictionOmenData.
            sothisOmensHandler.OnPlayerCorruptAfflictionSingleTimeOmenActions.Add(omenAction);
        }


        public override void OmenRemoved()
        {
            // Removal matches the stored delegate object; a freshly built lambda would not match.
            sothisOmensHandler.OnPlayerCorruptAfflictionSingleTimeOmenActions.Remove(omenAction);
        }

        public override string OmenConvertedDescription()
        {
            // Appends the Soul Heat text built with the same literal 1 used in ModifySoulHeat, so
            // the two must change together.
            return base.OmenConvertedDescription() + localizationManager.GetLocalizedIncreasesSoulHeatHeatID(1);
        }

        //-----------------------------------------------------------------------

        //----------------------- Private methods --
    }
}
