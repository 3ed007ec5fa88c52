using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Builds the text of a dialogue line that needs more than a plain table lookup (an input
    /// hint, a number, one line of a longer entry). A DialogueData line that names one of these
    /// assets shows what GetCustomDialogue returns instead of the localized ID.
    /// </summary>
    public abstract class CustomDialogue : ScriptableObject
    {
        /// <summary>
        /// The plain localized line; subclasses override it to fill or pick the text.
        /// </summary>
        public virtual string GetCustomDialogue(string dialogueID)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(dialogueID);
        }
    }
}
