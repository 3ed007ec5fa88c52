/*
 * Heart-modifying omen that also exposes dodge limits to the Austra handler. While active, the
 * handler's VacuumWingsOmenActive function returns the configured values; removal sets the
 * function to null. Both steps run before the base heart setup or teardown.
 */
using GalreNia.Variables;
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "VacuumsWingsOmenData", menuName = "Data/Battle/Omens System/Omen Data/Austra/VacuumsWingsOmenData")]

    public class VacuumWingsOmenData : ModifyHeartWithEffectOmenData
    {
        [Header("ModifyHeartWithEffect Omen")] [SerializeField] private AustraOmensHandler austraOmensHandler;
        /// <summary>
        /// Serializable so both amounts can be edited on the asset; the handler's function returns
        /// this same instance each time.
        /// </summary>
        [Serializable]
        public class VacuumWingsValues
        {
            public int minimumDodgeAmount;
            public int decreaseDodgeAmount;
        }

        [SerializeField] private VacuumWingsValues vacuumWingsValues;

        public override void Initialize(OmenInstance omenInstance)
        {
            // A null function is the off state, so anything reading it must check for null before
            // calling it.
            austraOmensHandler.VacuumWingsOmenActive = () =>
            {
                return vacuumWingsValues;
            };

            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            austraOmensHandler.VacuumWingsOmenActive = null;

            base.OmenRemoved();
        }
        public override string OmenConvertedDescription()
        {
            // Lines, in order: the minimum-dodge rule, the raw text with the decrease amount, then
            // the full base description including the heart chant.
            return Smart.Format(localizationManager.GetLocalizedDodgeCantBeLower(), 
                vacuumWingsValues.minimumDodgeAmount) +
            "\n" + Smart.Format(GetOmenRawLocalizedDescription(), vacuumWingsValues.decreaseDodgeAmount) +
            "\n" + base.OmenConvertedDescription();
        }
    }
}
