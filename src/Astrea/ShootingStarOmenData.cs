/*
 * Splits its work across two Orion handler slots. ShootingStarOmenAction activates the Cosmic Orb
 * star ability and ShootingStarOmenFeedbackAction queues the omen's feedback, so the handler
 * decides when each runs and in what order. Both slots are cleared together on removal. The
 * description builds a cast-orb phrase from the Cosmic Orb name and places it in the base pattern.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShootingStarOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/ShootingStar Omen Data")]
    public class ShootingStarOmenData : OmenData
    {
        //--------------------- Visible private attributes -------------------------------
        [Header("Moving Star Omen")]
        [SerializeField] OrionOmensHandler orionOmensHandler;
        /// <summary>
        /// The ability triggered by the action slot; its name also feeds the description.
        /// </summary>
        [SerializeField] CosmicOrbStarAbility cosmicOrbStarAbility;
        [SerializeField] OmenLogic randomTargetOmenLogic;
        /// <summary>
        /// Read-only access to randomTargetOmenLogic for callers outside this class.
        /// </summary>
        public OmenLogic RandomTargetOmenLogic { get => randomTargetOmenLogic; }
        //-------------------------------------------------------------------------------

        //--------------------- Hidden attributes -------------------------
        //------------------------------------------------------------

        //--------------------MonoBehaviour Callbacks----------------------

        //-------------------------------------------------------------------------------

        //----------------------- Public methods --------------------------------X

        public override void Initialize(OmenInstance omenInstance)
        {
            orionOmensHandler.ShootingStarOmenAction = () =>
            {
                // Calls OnActivateStarAbility on the Cosmic Orb asset directly rather than this
                // omen's ActivateOmen.
                cosmicOrbStarAbility.OnActivateStarAbility();
            };
            orionOmensHandler.ShootingStarOmenFeedbackAction = () =>
            {
                // Feedback lives in its own slot, so the handler can play it apart from the
                // ability activation.
                omenInstance.EnqueueOmenFeedbackAndPlay();
            };
        }

        public override void OmenRemoved()
        {
            // Both slots are cleared so neither callback outlives the omen.
            orionOmensHandler.ShootingStarOmenAction = null;
            orionOmensHandler.ShootingStarOmenFeedbackAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // {0} of the cast-orb pattern is the orb's name without modifiers.
            string cardDescription = Smart.Format(localizationManager.GetLocalizedCastOrbActionBase(), cosmicOrbStarAbility.GetLocalizedNameWithoutModifiers());
            // The cast phrase then fills {0} of the base description.
            return Smart.Format(base.OmenConvertedDescription(), cardDescription);
        }

        //-----------------------------------------------------------------------

        //----------------------- Private methods --
    }
}
