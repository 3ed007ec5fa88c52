using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Plays a scripted conversation: a list of Dialogue turns, each a speaker showing its lines
    /// one per press. A press while a line is still typing finishes the line; a press on a shown
    /// line moves on. The conversation is split into sequences: at the end of one it locks and
    /// raises that sequence's event, and the scene moves it on with UnlockAndPlayNextDialogue once
    /// its own animation is done. It starts locked, waiting for the first such call, unless it is
    /// set to play its first Dialogue by itself when the scene starts (the battle tutorial opens
    /// this way; the Meissa event starts it once the enemies are in place).
    /// </summary>
    public class DialogueHandler : MonoBehaviour
    {
        [Header("Dialogues")]
        [SerializeField] private Dialogue[] dialogues;

        [Header("Start")]
        [SerializeField] private bool playFirstDialogueOnStart;
        [SerializeField, ShowIf(nameof(playFirstDialogueOnStart))] private float delayToPlayFirstDialogue;

        /// <summary>
        /// Index of the next Dialogue to play.
        /// </summary>
        private int dialogueIndex;
        /// <summary>
        /// Index of the line shown by the current Dialogue.
        /// </summary>
        private int lineIndex;
        private Dialogue currentDialogue;
        private UnitDialogue currentUnitDialogue;
        private bool lockNextDialogue = true;
        /// <summary>
        /// The press that starts a dialogue (a button chosen with the joystick) must not also
        /// skip its first line.
        /// </summary>
        private int dialogueStartedFrame = -1;

        private void Start()
        {
            if (playFirstDialogueOnStart)
            {
                this.Invoke(delayToPlayFirstDialogue, UnlockAndPlayNextDialogue);
            }
        }

        /// <summary>
        /// The mouse reaches the dialogue through OnDialogueInputPressed on the scene's dialogue
        /// input canvas; the joystick is read here, whether or not that canvas is enabled, which is
        /// why the tutorials lock the dialogue themselves while a joystick is in use.
        /// </summary>
        private void Update()
        {
            InputManager inputManager = ReferenceSingleton<InputManager>.Instance;

            if (inputManager.IsJoystickBeingUsed && inputManager.GetSelectButtonDown())
            {
                OnDialogueInputPressed();
            }
        }

        /// <summary>
        /// The player's press: finishes the typing line, else shows the next line unless locked.
        /// </summary>
        public void OnDialogueInputPressed()
        {
            if (currentUnitDialogue == null || Time.frameCount == dialogueStartedFrame)
            {
                return;
            }

            if (!currentUnitDialogue.TextShowed)
            {
                currentUnitDialogue.SkipTypeWritting();
                return;
            }

            if (lockNextDialogue)
            {
                return;
            }

            ProcessNextDialogue();
        }

        /// <summary>
        /// Replaces the conversation; the next UnlockAndPlayNextDialogue starts its first Dialogue.
        /// </summary>
        public void SetDialoguesAndResetIndexes(Dialogue[] dialogues)
        {
            this.dialogues = dialogues;
            dialogueIndex = 0;
            lineIndex = 0;
            currentDialogue = null;
            currentUnitDialogue = null;
        }

        /// <summary>
        /// Starts the next Dialogue, the first of the next sequence when called after a sequence
        /// ended.
        /// </summary>
        public void UnlockAndPlayNextDialogue()
        {
            lockNextDialogue = false;

            EndCurrentDialogue();
            PlayNextDialogue();
        }

        /// <summary>
        /// Moves on as a player's press on a shown line would: the next line, or the end of the
        /// current Dialogue.
        /// </summary>
        public void UnlockAndProcessNextDialogue()
        {
            lockNextDialogue = false;

            ProcessNextDialogue();
        }

        /// <summary>
        /// Presses no longer move the dialogue on (they still finish a typing line) until one of
        /// the Unlock calls.
        /// </summary>
        public void SetLockNextDialogue()
        {
            lockNextDialogue = true;
        }

        private void ProcessNextDialogue()
        {
            if (currentDialogue == null)
            {
                PlayNextDialogue();
                return;
            }

            lineIndex++;

            if (lineIndex < currentDialogue.GetDialogueAmount())
            {
                dialogueStartedFrame = Time.frameCount;
                currentUnitDialogue.NextDialogue(lineIndex);
                return;
            }

            Dialogue endedDialogue = currentDialogue;
            EndCurrentDialogue();

            if (endedDialogue.EndOfDialogueSequence)
            {
                // Locked before the event is raised, so a handler that unlocks at once is not
                // undone.
                lockNextDialogue = true;
                endedDialogue.RaiseDialogueSequenceEnded();
                return;
            }

            PlayNextDialogue();
        }

        /// <summary>
        /// Gives the speaker the Dialogue's lines and shows the first; past the last Dialogue
        /// nothing is shown.
        /// </summary>
        private void PlayNextDialogue()
        {
            if (dialogues == null || dialogueIndex >= dialogues.Length)
            {
                return;
            }

            currentDialogue = dialogues[dialogueIndex];
            dialogueIndex++;
            lineIndex = 0;
            dialogueStartedFrame = Time.frameCount;

            currentUnitDialogue = currentDialogue.UnitDialogue;
            currentUnitDialogue.Initialize(currentDialogue.DialogueData);
            currentUnitDialogue.StartUnitDialogue();
        }

        private void EndCurrentDialogue()
        {
            if (currentDialogue == null)
            {
                return;
            }

            if (currentDialogue.HideDialogueBoxOnEnd)
            {
                currentUnitDialogue.HideDialogueBox();
            }

            currentDialogue = null;
            currentUnitDialogue = null;
        }
    }
}
