using System;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// A unit's lines grouped by when they are used (start of battle, over-corruption, scripted
    /// dialogue, ...). Each line is a localization ID, optionally passed through a CustomDialogue.
    /// </summary>
    [CreateAssetMenu(fileName = "DialogueData", menuName = "Data/Dialogue/DialogueData")]
    public class DialogueData : ScriptableObject
    {
        [Header("Dialogues")]
        [SerializeField] private DialogueTypeLines[] dialogueTypeLines;

        public bool HasDialogueType(DialogueTypeEnum dialogueTypeEnum)
        {
            return GetDialogueAmount(dialogueTypeEnum) > 0;
        }

        /// <summary>
        /// The text of one line of that type picked at random (seeded), already localized. The
        /// type must have at least one line; check HasDialogueType first.
        /// </summary>
        public string GetRandomDialogueID(DialogueTypeEnum dialogueTypeEnum)
        {
            DialogueLine[] dialogueLines = GetDialogueTypeLines(dialogueTypeEnum).DialogueLines;

            return dialogueLines[UnityEngine.Random.Range(0, dialogueLines.Length)].GetDialogue();
        }

        /// <summary>
        /// The localized text of the line at index, in the order the lines are listed for that
        /// type; scripted dialogue reads them one after another.
        /// </summary>
        public string GetDialogue(DialogueTypeEnum dialogueTypeEnum, int index)
        {
            return GetDialogueTypeLines(dialogueTypeEnum).DialogueLines[index].GetDialogue();
        }

        /// <summary>
        /// Number of lines of that type, 0 when the type is not listed.
        /// </summary>
        public int GetDialogueAmount(DialogueTypeEnum dialogueTypeEnum)
        {
            DialogueTypeLines lines = GetDialogueTypeLines(dialogueTypeEnum);

            if (lines == null || lines.DialogueLines == null)
            {
                return 0;
            }

            return lines.DialogueLines.Length;
        }

        /// <summary>
        /// The first entry of that type; a type listed twice only uses its first entry.
        /// </summary>
        private DialogueTypeLines GetDialogueTypeLines(DialogueTypeEnum dialogueTypeEnum)
        {
            if (dialogueTypeLines == null)
            {
                return null;
            }

            for (int i = 0; i < dialogueTypeLines.Length; i++)
            {
                if (dialogueTypeLines[i].DialogueType == dialogueTypeEnum)
                {
                    return dialogueTypeLines[i];
                }
            }

            return null;
        }

        [Serializable]
        public class DialogueTypeLines
        {
            [SerializeField] private DialogueTypeEnum dialogueType;
            [SerializeField] private DialogueLine[] dialogueLines;

            public DialogueTypeEnum DialogueType => dialogueType;
            public DialogueLine[] DialogueLines => dialogueLines;
        }

        [Serializable]
        public class DialogueLine
        {
            [SerializeField] private string dialogueID;
            [SerializeField] private bool enableCustomDialogue;
            [SerializeField] private CustomDialogue customDialogue;

            public string GetDialogue()
            {
                if (enableCustomDialogue)
                {
                    return customDialogue.GetCustomDialogue(dialogueID);
                }

                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(dialogueID);
            }
        }
    }
}
