/*
 * Shows a unit's dialogue lines in a dialogue box and plays its talking sound.
 * enableDialogueBoxGameObject chooses between two modes: a fixed box in the scene that is toggled
 * on and off, or a box taken from the pool under the canvas at dialogueBoxPosition for each show.
 * Lines come from the DialogueData passed to Initialize, either as a random line per type, shown
 * then hidden or held open, or as an indexed sequence through StartUnitDialogue and NextDialogue.
 * A character unit is set up in Awake from the player's current character, and a custom one
 * through Initialize(Character).
 */
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    public class UnitDialogue : MonoBehaviour
    {
        [Header("Start of Battle")]
        [SerializeField]
        private float startOfBattleDialogueDelay;

        [Header("Components")]
        [SerializeField]
        private bool enableDialogueBoxGameObject;
        /// <summary>
        /// Fixed mode uses this box; pooled mode uses the prefab, position, canvas and invert
        /// fields below.
        /// </summary>
        [SerializeField, ShowIf("enableDialogueBoxGameObject")]
        private DialogueBox dialogueBoxGameObject;
        [SerializeField, HideIf("enableDialogueBoxGameObject")]
        private GameObject dialogueBoxPrefab;
        [SerializeField, HideIf("enableDialogueBoxGameObject")]
        private Transform dialogueBoxPosition;
        [SerializeField, HideIf("enableDialogueBoxGameObject")]
        private TransformReference purifyCorruptFeedbackCanvasTransformReference;
        [SerializeField, HideIf("enableDialogueBoxGameObject")]
        private bool invertedDialogueBox;

        [Header("Show Then Hide Dialogue Box")]
        [SerializeField]
        private bool enableOverrideTimeToHideDialogueBox;
        [SerializeField, ShowIf("enableOverrideTimeToHideDialogueBox")]
        private float overrideTimeToHideDialogueBox;

        [Header("Character")]
        [SerializeField]
        private bool character;
        [SerializeField, ShowIf("showPlayerData")]
        private PlayerData playerData;
        [SerializeField, ShowIf("character")]
        private bool customCharacter;

        [Header("SFX")]
        [SerializeField]
        private bool enableDialogueSFX;
        [SerializeField, ShowIf("enableDialogueSFX")]
        private FMODUnity.EventReference dialogueSFX;

        /// <summary>
        /// Replaced by Initialize(DialogueData). hasDialogueData records whether it was non-null,
        /// and random-line calls return false while it is not.
        /// </summary>
        private DialogueData dialogueData;
        private bool hasDialogueData;
        /// <summary>
        /// In fixed mode this is always the fixed box; in pooled mode it is the latest pooled box
        /// and is cleared after each show-then-hide.
        /// </summary>
        private DialogueBox dialogueBox;
        /// <summary>
        /// Passed by reference to the SFX handler on every talk.
        /// </summary>
        private FMOD.Studio.EventInstance unitTalkingEventInstance;
        /// <summary>
        /// Blocks OnShowThenHideDialogueCustomizedPlayer from starting a new line until the hide
        /// time has passed.
        /// </summary>
        private bool showingDialogueBox;

        public DialogueBox DialogueBoxGameObject { get => dialogueBoxGameObject; }
        public Transform DialogueBoxPosition { get => dialogueBoxPosition; }
        public float OverrideTimeToHideDialogueBox { get => overrideTimeToHideDialogueBox; }
        private bool showPlayerData { get => character && !customCharacter; }
        public bool TextShowed { get => dialogueBox.TextShowed; }

        private void Awake()
        {
            if (enableDialogueBoxGameObject)
            {
                dialogueBox = dialogueBoxGameObject;
            }

            if (character)
            {
                if (customCharacter)
                {
                    // Custom characters are set up through Initialize(Character) instead.
                    return;
                }

                // This path sets the RectTransform anchoredPosition, while Initialize(Character)
                // sets localPosition from a different character field.
                if (playerData.CurrentCharacter.EnableDialogueBoxPositionAdjustment)
                {
                    dialogueBoxPosition.GetComponent<UnityEngine.RectTransform>().anchoredPosition =
                        playerData.CurrentCharacter.DialogueBoxPositionAdjustment;
                }
                // A character unit always turns the talking sound on, whatever the inspector says.
                enableDialogueSFX = true;
                dialogueSFX = playerData.CurrentCharacter.CharacterSFXData.Talking;
            }
        }

        public void Initialize(Character character)
        {
            if (character.EnableDialogueBoxPositionAdjustmentTransform)
            {
                dialogueBoxPosition.transform.localPosition =
                        character.DialogueBoxPositionAdjustmentTransform;
            }
            enableDialogueSFX = true;
            dialogueSFX = character.CharacterSFXData.Talking;
        }

        public void Initialize(DialogueData dialogueData)
        {
            this.dialogueData = dialogueData;
            hasDialogueData = dialogueData != null;
        }

        public void SetInvertedDialogueBox(bool invertedDialogueBox)
        {
            this.invertedDialogueBox = invertedDialogueBox;
        }

        /// <summary>
        /// Shows a random line only if the data has the type, then returns whether it did. It
        /// returns false without data.
        /// </summary>
        public bool HasDialogueTypeShowDialogueBoxRandomDialogue(DialogueTypeEnum dialogueTypeEnum, bool showThenHide = true, bool warningDialogueBox = false)
        {
            if (!hasDialogueData)
            {
                return false;
            }
            bool hasDialogueType = dialogueData.HasDialogueType(dialogueTypeEnum);

            if (hasDialogueType)
            {
                ShowDialogueBoxRandomDialogue(dialogueTypeEnum, showThenHide, warningDialogueBox);
            }

            return hasDialogueType;
        }

        private void ShowDialogueBoxRandomDialogue(DialogueTypeEnum dialogueTypeEnum, bool showThenHide, bool warningDialogueBox = false)
        {
            // The line ID is chosen now, so a delayed start-of-battle show still uses this line.
            string localizedDialogue = dialogueData.GetRandomDialogueID(dialogueTypeEnum);

            if (showThenHide)
            {
                // Only the start-of-battle line is delayed; a hold-open line with showThenHide
                // false is shown at once even for STARTOFBATTLE.
                if (dialogueTypeEnum is DialogueTypeEnum.STARTOFBATTLE)
                {
                    this.Invoke(startOfBattleDialogueDelay, () => ShowDialogueBoxThenHide(localizedDialogue, warningDialogueBox));
                    return;
                }

                ShowDialogueBoxThenHide(localizedDialogue, warningDialogueBox);
                return;
            }

            ShowDialogueBox(localizedDialogue);
        }

        private void ShowDialogueBoxThenHide(string dialogueString, bool warningDialogueBox = false)
        {
            PlayDialogueSFX();

            if (!enableDialogueBoxGameObject)
            {
                InstantiateDialogueBox(warningDialogueBox);
            }
            else 
            {
                dialogueBox.gameObject.SetActive(true);    
            }

            // The second argument is true only in pooled mode. The hide time passed is 0 unless
            // the override is enabled.
            dialogueBox.PopulateShowDialogueBoxThenHide(dialogueString, !enableDialogueBoxGameObject,
                enableOverrideTimeToHideDialogueBox ? overrideTimeToHideDialogueBox : 0);

            if (!enableDialogueBoxGameObject)
            {
                // Pooled mode drops the reference, so the next show takes a fresh box from the
                // pool.
                dialogueBox = null;
            }
        }

        private void InstantiateDialogueBox(bool warningDialogueBox = false)
        {
            // Taken from the pool by prefab name, parented under the canvas, and moved to
            // dialogueBoxPosition's world position.
            GameObject dialogueBoxInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(dialogueBoxPrefab.name,
            purifyCorruptFeedbackCanvasTransformReference.value);
            dialogueBoxInstance.transform.position = dialogueBoxPosition.position;
            dialogueBox = dialogueBoxInstance.GetComponent<DialogueBox>();

            dialogueBox.Initialize(invertedDialogueBox, warningDialogueBox);
        }

        private void ShowDialogueBox(string dialogueString)
        {
            PlayDialogueSFX();

            if (!enableDialogueBoxGameObject)
            {
                InstantiateDialogueBox();
            }
            else
            {
                dialogueBox.gameObject.SetActive(true);
            }
           
            dialogueBox.PopulateShowDialogueBox(dialogueString);
        }

        public void HideDialogueBox()
        {
            // A pooled box hides with true at once. A fixed box hides only if it is active, and is
            // deactivated in the hide callback.
            if (!enableDialogueBoxGameObject)
            {
                dialogueBox.HideDialogueBox(true);
                return;
            }
            if (dialogueBox.gameObject.activeInHierarchy)
            {
                dialogueBox.HideDialogueBox(() =>
                {
                    dialogueBox.gameObject.SetActive(false);
                });
            }
        }

        public void StartUnitDialogue()
        {
            // Pooled mode takes a new box here. NextDialogue reuses the current box, so
            // StartUnitDialogue must come first.
            if (!enableDialogueBoxGameObject)
            {
                InstantiateDialogueBox();
            }

            PlayDialogueSFX();

            dialogueBox.PopulateShowDialogueBox(GetDialogue(0));
        }

        public void NextDialogue(int dialogueIndex)
        {
            // dialogueIndex selects a line of the DIALOGUE type in the dialogue data.
            PlayDialogueSFX();

            dialogueBox.PopulateShowDialogueBox(GetDialogue(dialogueIndex));
        }

        public void SkipTypeWritting()
        {
            dialogueBox.SkipTypewritting();
        }

        private string GetDialogue(int index)
        {
            return dialogueData.GetDialogue(DialogueTypeEnum.DIALOGUE, index);
        }

        private string GetLocalizedDialogue(string stringID)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(stringID);
        }

        public void PlayDialogueSFX()
        {
            if (enableDialogueSFX)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlayOneInstanceOnlySFX(ref unitTalkingEventInstance,
                   dialogueSFX);
            }
        }

        public void OnSwitchBetweenSentinelUpgradeAndNewSentinelButtonPressed()
        {
            HideDialogueBox();
        }

        public void OnShowThenHideDialogueCustomizedPlayer(string dialogueString)
        {
            if (!showingDialogueBox)
            {
                showingDialogueBox = true;
                // This path always uses the warning-style box.
                ShowDialogueBoxThenHide(dialogueString, true);
                // The guard lasts the override time if enabled, otherwise the fixed box's or the
                // prefab box's TimeToHideDialogueBox; an override of 2 ignores new calls for 2
                // seconds. It runs on the shared coroutine handler.
                InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance,
                    enableOverrideTimeToHideDialogueBox ? overrideTimeToHideDialogueBox
                        : (enableDialogueBoxGameObject ? dialogueBox : dialogueBoxPrefab.GetComponent<DialogueBox>()).TimeToHideDialogueBox,
                    () => showingDialogueBox = false);
            }
        }

        public void OnShowThenHideDialogueCustomizedSaiph(string dialogueString)
        {
            OnShowThenHideDialogueCustomizedPlayer(dialogueString);
        }

        public void SetOverrideTimeToHideDialogueBox(float overrideTimeToHideDialogueBox)
        {
            // enableOverrideTimeToHideDialogueBox is left unchanged, so the new value applies only
            // when the override is enabled.
            this.overrideTimeToHideDialogueBox = overrideTimeToHideDialogueBox;
        }
    }
}
