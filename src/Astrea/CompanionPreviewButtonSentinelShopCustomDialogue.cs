/*
 * Localizes a dialogue ID and keeps only the first line of the result.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CompanionPreviewButtonSentinelShopCustomDialogue", menuName = "Data/Dialogue/CompanionPreviewButtonSentinelShopCustomDialogue")]
    public class CompanionPreviewButtonSentinelShopCustomDialogue : CustomDialogue
    {
        #region Variables
        #endregion Variables

        #region Properties
        #endregion Properties

        #region Methods
        #region Lifetime
        #endregion
        #region Public
        public override string GetCustomDialogue(string dialogueID)
        {
            string localizedString = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(dialogueID);
            // Splitting on '\n' always yields at least one element, so text with no newline comes
            // back whole and an empty localized string comes back empty; for "A\nB" the result is
            // "A".
            return localizedString.Split('\n').First();
        }
        #endregion Public
        #region Private
        #endregion Private
        #region Coroutines
        #endregion
        #endregion Methods
    }
}
