/*
 * Builds a localized dialogue line whose placeholder is filled with the localized name of the
 * inspect control for the current input device. A press-inspect text is used while a joystick is
 * in use and a right-click text otherwise, each with an imperative variant when the imperative
 * flag is set.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DicePreviewCustomDialogue", menuName = "Data/Dialogue/DicePreviewCustomDialogue", order = 0)]
    public class DicePreviewCustomDialogue : CustomDialogue
    {
        private const string rightClickID = "RightClick";
        private const string pressInspectID = "PressInspect";
        private const string rightClickImperativeID = "RightClickWithUpperCaseAndImperative";
        private const string pressInspectImperativeID = "PressInspectWithUpperCaseAndImperative";

        /// <summary>
        /// Chooses the imperative ID of each pair; set per asset.
        /// </summary>
        [SerializeField] private bool imperative;

        public override string GetCustomDialogue(string dialogueID)
        {
            Debug.Log(dialogueID);
            // The string found for dialogueID is used as a format string with one argument. For
            // example, with a joystick in use and imperative false, its {0} receives the localized
            // PressInspect text.
            return string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(dialogueID), 
                ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed ? (imperative ? GetLocalizedString(pressInspectImperativeID): GetLocalizedString(pressInspectID)) : (imperative ? GetLocalizedString(rightClickImperativeID) : GetLocalizedString(rightClickID)));
        }

        private string GetLocalizedString(string id)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id);
        }
    }
}
