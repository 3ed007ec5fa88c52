/*
 * While installed, sets HiveModuleOmenActive on the Austra handler and supplies two functions
 * returning the configured extra critical chance and extra critical multiplier. Removal clears the
 * flag and both functions. Only the multiplier function plays feedback, so feedback appears when
 * the multiplier is requested, not when the chance is checked.
 */
using UnityEngine;
using Localization = UnityEngine.Localization;
namespace Astrea
{
    [CreateAssetMenu(fileName = "HiveModuleOmenData",
    menuName = "Data/Battle/Omens System/Omen Data/Austra/HiveModuleOmenData")]
    public class HiveModuleOmenData : OmenData
    {
        [Header("HiveModule Omen")]
        [SerializeField]
        private AustraOmensHandler austraOmensHandler;

        [SerializeField]
        private int additionalCriticalChance;

        [SerializeField]
        private int additionalCriticalMultiplier;



        public override void Initialize(OmenInstance omenInstance)
        {
            austraOmensHandler.HiveModuleOmenActive = true;
            austraOmensHandler.HiveModuleOmenCriticalMultiplierAction = () =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
                return additionalCriticalMultiplier;
            };
            austraOmensHandler.HiveModuleOmenChanceAction = () =>
            {
                return additionalCriticalChance;
            };
        }

        public override void OmenRemoved()
        {
            austraOmensHandler.HiveModuleOmenActive = false;
            austraOmensHandler.HiveModuleOmenChanceAction = null;
            austraOmensHandler.HiveModuleOmenCriticalMultiplierAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // The base converted description receives the chance as argument 0 and the multiplier
            // as argument 1.
            return Localization.SmartFormat.Smart.Format(base.OmenConvertedDescription(), additionalCriticalChance, additionalCriticalMultiplier);
        }
    }
}
