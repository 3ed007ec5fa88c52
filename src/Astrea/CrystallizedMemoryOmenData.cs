/*
 * Works as an on/off switch: Initialize sets the Orion handler's CrystallizedMemoryOmenActive flag
 * and OmenRemoved clears it. The omen exposes purifyAmount and the purify-with-bad-effect action
 * through read-only properties, and its description is formatted from them. Nothing here activates
 * an effect directly.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CrystallizedMemoryOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/CrystallizedMemory Omen Data")]
    public class CrystallizedMemoryOmenData : OmenData
    {
        //--------------------- Visible private attributes -------------------------------
        [Header("Crystalyzed Memory Omen")]
        [SerializeField] OrionOmensHandler orionOmensHandler;
        /// <summary>
        /// Shown in the description reduced by the Karmic Orb's ActionValue.
        /// </summary>
        [SerializeField] int purifyAmount;
        [SerializeField] PurifyWithBadEffectAction purifyWithBadEffectAction;
        /// <summary>
        /// Read only for its ActionValue when the description is built.
        /// </summary>
        [SerializeField] KarmicOrbStarAbility karmicOrbStarAbility;

        public int PurifyAmount { get => purifyAmount; }
        public PurifyWithBadEffectAction PurifyWithBadEffectAction { get => purifyWithBadEffectAction; }

        //-------------------------------------------------------------------------------

        //--------------------- Hidden attributes -------------------------
        //------------------------------------------------------------

        //--------------------MonoBehaviour Callbacks----------------------

        //-------------------------------------------------------------------------------

        //----------------------- Public methods --------------------------------X

        public override void Initialize(OmenInstance omenInstance)
        {
            // A single bool with no instance count, so any OmenRemoved call sets it back to false.
            orionOmensHandler.CrystallizedMemoryOmenActive = true;
        }


        public override void OmenRemoved()
        {
            orionOmensHandler.CrystallizedMemoryOmenActive = false;
        }

        public override string OmenConvertedDescription()
        {
            // {0} is purifyAmount minus the Karmic Orb ActionValue and {1} is EffectAmount minus
            // 1. For example, purifyAmount 5, ActionValue 2 and EffectAmount 3 give 3 and 2.
            return Smart.Format(base.OmenConvertedDescription(), purifyAmount - karmicOrbStarAbility.ActionValue, purifyWithBadEffectAction.EffectAmount - 1);
        }

        //-----------------------------------------------------------------------

        //----------------------- Private methods --
    }
}
