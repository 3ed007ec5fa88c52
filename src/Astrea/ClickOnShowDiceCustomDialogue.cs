/*
 * Supplies tutorial dialogue text, swapping in a joystick-specific line while a gamepad is in use
 * and otherwise localizing the requested ID as given.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ClickOnShowDiceCustomDialogue", menuName = "Data/Dialogue/ClickOnShowDiceCustomDialogue")]
    public class ClickOnShowDiceCustomDialogue : CustomDialogue
    {
        #region Variables
        #region Private
        /// <summary>
        /// Localization key used in place of the caller's ID whenever joystick input is active.
        /// </summary>
        private const string joystickID = "SentinelTutorialSeq1_3_1Joystick";
        #endregion
        #endregion Variables

        #region Properties
        #endregion Properties

        #region Methods
        #region Lifetime
        #endregion
        #region Public
        public override string GetCustomDialogue(string dialogueID)
        {
            // Checked on each call, so the text follows whichever input device is active when the
            // dialogue is requested.
            if(ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(joystickID);
            }
            else
            {
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(dialogueID);
            }
            
        }
        #endregion Public
        #region Private
        #endregion Private
        #region Coroutines
        #endregion
        #endregion Methods
    }
}
