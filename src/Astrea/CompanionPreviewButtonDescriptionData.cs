/*
 * Tooltip for the companion preview button, driven by the CurrentCompanions asset. With no runtime
 * companions, it appends a localized no-companion line to the base description and reports the
 * button as not clickable.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CompanionPreviewButtonDescriptionData", menuName = "Data/UIDescriptionData/CompanionPreviewButtonDescriptionData", order = 0)]
    public class CompanionPreviewButtonDescriptionData : ButtonDescriptionData
    {
        [Header("Assets")]
        [SerializeField] private CurrentCompanions currentCompanions;

        const string companionPreviewButtonNoCompanionID = "CompanionPreviewButtonNoCompanion";
        public override string ButtonDescription { get => GetButtonDescription(); }

        public string GetButtonDescription()
        {
            string baseDescription = GetLocalizedDescription();
            if (currentCompanions.RuntimeCompanions.Count == 0)
            {
                baseDescription += "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(companionPreviewButtonNoCompanionID);
            }
            return baseDescription;
        }

        /// <summary>
        /// Uses the same Count check as the extra description line, so the tooltip text and
        /// clickability always agree.
        /// </summary>
        public override bool IsButtonClickable()
        {
            return currentCompanions.RuntimeCompanions.Count > 0;
        }
    }
}
