/*
 * Sets the Orion handler's PlatinumStarOmenActive flag while the omen is held and clears it on
 * removal. It also exposes a single-target and an area purify effect-based action through
 * read-only properties. No effect is activated here and the description is left to the base class.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PlatinumStarOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/PlatinumStar Omen Data")]
    public class PlatinumStarOmenData : OmenData
    {
        //--------------------- Visible private attributes -------------------------------
        [Header("Debt Enhancer Omen")]
        [SerializeField] OrionOmensHandler orionOmensHandler;
        /// <summary>
        /// Single-target action, exposed through OrionPlatinumStarAction.
        /// </summary>
        [SerializeField] PurifyEffectBasedAction orionPlatinumStarAction;
        /// <summary>
        /// Area variant, exposed through OrionAreaPlatinumStarAction.
        /// </summary>
        [SerializeField] AreaPurifyEffectBasedAction orionAreaPlatinumStarAction;
        public PurifyEffectBasedAction OrionPlatinumStarAction { get => orionPlatinumStarAction; }
        public AreaPurifyEffectBasedAction OrionAreaPlatinumStarAction { get => orionAreaPlatinumStarAction; }
        //-------------------------------------------------------------------------------

        //--------------------- Hidden attributes -------------------------
        //------------------------------------------------------------

        //--------------------MonoBehaviour Callbacks----------------------

        //-------------------------------------------------------------------------------

        //----------------------- Public methods --------------------------------X

        public override void Initialize(OmenInstance omenInstance)
        {
            // A single bool with no instance count, so any OmenRemoved sets it back to false.
            orionOmensHandler.PlatinumStarOmenActive = true;
        }

        public override void OmenRemoved()
        {
            orionOmensHandler.PlatinumStarOmenActive = false;
        }

        //-----------------------------------------------------------------------

        //----------------------- Private methods --
    }
}
