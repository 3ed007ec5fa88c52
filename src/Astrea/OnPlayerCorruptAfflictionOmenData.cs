/*
 * Base for omens triggered when the player corrupts an affliction. It holds the Sothis handler and
 * the minimum amount needed. IsMinimunCorruptAmount tests an amount against that minimum. The
 * description puts in front of the base text either a generic whenever-chant or a minimum-chant
 * carrying the number. This class registers nothing itself; subclasses do that.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnPlayerCorruptAfflictionOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/OnPlayerCorruptAffliction Omen Data")]
    public class OnPlayerCorruptAfflictionOmenData : OmenData
    {
        private const string wheneverCorruptAfflictionChantID = "CorruptAfflictionChant";
        private const string corruptAfflictionMinimunChantID = "CorruptAfflictionMinimunChant";
        [Header("On Player Corrupt Affliction Omen Data")]
        [SerializeField]
        protected SothisOmensHandler sothisOmensHandler;
        [SerializeField]
        private int minimunCorruptAfflictionAmount;
        /// <summary>
        /// Inclusive test: with a minimum of 3, an amount of exactly 3 passes.
        /// </summary>
        protected bool IsMinimunCorruptAmount(int corruptAfflictionAmount) => corruptAfflictionAmount >= minimunCorruptAfflictionAmount;

        public override string OmenConvertedDescription()
        {
            string minimumChant = "";
            // Minimums of 1 or below use the plain chant; 2 or more put the number into the
            // minimum chant.
            if (minimunCorruptAfflictionAmount <= 1)
            {
                minimumChant = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(wheneverCorruptAfflictionChantID);
            }
            else
            {
                minimumChant = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(corruptAfflictionMinimunChantID).Smart(minimunCorruptAfflictionAmount);
            }
            // The chant and the base description are joined by the localized space.
            return minimumChant + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() +  base.OmenConvertedDescription();
        }
    }
}
