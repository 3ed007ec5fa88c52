using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Makes one unit say a random line of its DialogueData, shown then hidden, optionally after a
    /// delay (e.g. a shopkeeper's greeting once it has climbed out of its hole).
    /// </summary>
    public class DialogueCaller : MonoBehaviour
    {
        [Header("Dialogue")]
        [SerializeField] private UnitDialogueGetter unitDialogueGetter;
        [SerializeField] private DialogueData dialogueData;
        [SerializeField] private DialogueTypeEnum dialogueTypeEnum = DialogueTypeEnum.DIALOGUE;

        [Header("Delay")]
        [SerializeField] private bool enableDelay;
        [SerializeField, ShowIf(nameof(enableDelay))] private float delayToShowDialogueBox;

        public void ShowDialogueBoxCheckDelay()
        {
            if (enableDelay)
            {
                this.Invoke(delayToShowDialogueBox, ShowDialogueBox);
                return;
            }

            ShowDialogueBox();
        }

        /// <summary>
        /// The unit is given this caller's lines first, so the line comes from dialogueData
        /// whatever the unit said before.
        /// </summary>
        private void ShowDialogueBox()
        {
            UnitDialogue unitDialogue = unitDialogueGetter.UnitDialogue;

            unitDialogue.Initialize(dialogueData);
            unitDialogue.HasDialogueTypeShowDialogueBoxRandomDialogue(dialogueTypeEnum);
        }
    }
}
