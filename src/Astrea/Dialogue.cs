using System;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    /// <summary>
    /// One speaker's turn in a scripted conversation played by DialogueHandler: the speaker shows
    /// every DIALOGUE line of dialogueData in order, one per player press. A turn that ends a
    /// sequence stops the conversation and raises OnDialogueSequenceEnded; the scene resumes it
    /// with DialogueHandler.UnlockAndPlayNextDialogue.
    /// </summary>
    [Serializable]
    public class Dialogue
    {
        [Header("Speaker")]
        [SerializeField] private UnitDialogueGetter unitDialogueGetter;
        [SerializeField] private DialogueData dialogueData;

        [Header("End of Dialogue")]
        [SerializeField] private bool hideDialogueBoxOnEnd = true;
        [SerializeField] private bool endOfDialogueSequence;
        [SerializeField] private UnityEvent OnDialogueSequenceEnded;

        public UnitDialogue UnitDialogue => unitDialogueGetter.UnitDialogue;
        public DialogueData DialogueData => dialogueData;
        public bool HideDialogueBoxOnEnd => hideDialogueBoxOnEnd;
        public bool EndOfDialogueSequence => endOfDialogueSequence;

        public int GetDialogueAmount()
        {
            return dialogueData.GetDialogueAmount(DialogueTypeEnum.DIALOGUE);
        }

        public void RaiseDialogueSequenceEnded()
        {
            OnDialogueSequenceEnded?.Invoke();
        }
    }
}
