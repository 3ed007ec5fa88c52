/*
 * Localizes a dialogue ID and fills its SmartFormat placeholder with a fixed number.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RepairAfterXTurnsSentinelShopCustomDialogue", menuName = "Data/Dialogue/RepairAfterXTurnsSentinelShopCustomDialogue")]
    public class RepairAfterXTurnsSentinelShopCustomDialogue : CustomDialogue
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
            // The constant 3 is passed as argument index 0, so a template like "{0} left" becomes
            // "3 left"; text with no placeholder is returned unchanged.
            return Smart.Format(localizedString, 3);
        }
        #endregion Public
        #region Private
        #endregion Private
        #region Coroutines
        #endregion
        #endregion Methods
    }
}
