/*
 * Shows a shrine's prayer prompt and choice buttons on top of the pooled reward prop. Initialize
 * can schedule a looping sound, raises the BGM and hide-heart events, and after
 * delayToShowDialogueBox shows one button per event button entry. It also puts the dialogue box at
 * the player's dialogue anchor and 0.4 s later gives joystick input to this shrine.
 * EventButtonPressed turns every button off and hides the dialogue. OnGoToMap stores the object
 * and stops the loop if it was started.
 */
using Febucci.UI;
using DG.Tweening;
using FMODUnity;
using FMOD.Studio;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using TMPro;
using UnityEngine;

namespace Astrea
{
    public class ShrineProp : RewardsProp
    {
        /// <summary>
        /// Localization key for the prayer prompt.
        /// </summary>
        private const string PrayForAstreaID = "PrayForAstreaID";

        [Header("Delay To Show DialogueBox")]
        [SerializeField] private float delayToShowDialogueBox;

        [Header("Events")]
        [SerializeField] private VoidEvent OnHideHeartIcon;
        [SerializeField] private VoidEvent OnPlayShrineBGM;
        
        [Header("References")]
        [SerializeField] private GameObjectReference playerGameObjectReference;

        [Header("Components")]
        [SerializeField] private EventButton[] eventButtons;
        [SerializeField] private DialogueBox dialogueBox;

        [Header("SFX")]
        [SerializeField] private bool shrineProp;
        [SerializeField, ShowIf(nameof(shrineProp))] private EventReference shrineSFXLoopSFX;
        [SerializeField, ShowIf(nameof(shrineProp))] private float delayToPlayShrineSFXLoopSFXEventInstance;
        /// <summary>
        /// Filled by reference when the loop starts and passed to StopSFX in OnGoToMap.
        /// </summary>
        private EventInstance shrineSFXLoopSFXEventInstance;
        
        public EventButton[] EventButtons
        {
            get => eventButtons;
        }
        
        public void EventButtonPressed()
        {
            for (var i = 0; i < eventButtons.Length; i++)
            {
                // Every button is turned off, so a second choice cannot be made.
                eventButtons[i].ToggleButton(false);
            }

            dialogueBox.HideDialogueBox(() =>
            {
                // The box is deactivated only after its hide finishes.
                dialogueBox.gameObject.SetActive(false);
            });
        }

        public void Initialize(ButtonCustomEventSetup buttonCustomEventSetup)
        {
            if (shrineProp)
            {
                InvokeAlternatives.Invoke(this, delayToPlayShrineSFXLoopSFXEventInstance, () =>
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFXWithEventInstanceReference
                        (ref shrineSFXLoopSFXEventInstance,
                            shrineSFXLoopSFX);
                });
            }

            OnPlayShrineBGM.Raise();
            OnHideHeartIcon.Raise();
                
            InvokeAlternatives.Invoke(this, delayToShowDialogueBox, () =>
            {
                // All buttons are hidden first, so buttons from a previous use stay hidden when
                // this setup has fewer entries.
                eventButtons.InteractThroughItems(button =>
                {
                    button.gameObject.SetActive(false);
                });

                var eventButtonDatas = buttonCustomEventSetup.GetEventButtonDatas();

                // Needs eventButtonDatas.Length to be no more than eventButtons.Length, or
                // indexing eventButtons throws.
                for (var i = 0; i < eventButtonDatas.Length; i++)
                {
                    eventButtons[i].gameObject.SetActive(true);
                    eventButtons[i].InitializeShrine(eventButtonDatas[i], this);
                }

                var playerPosition = playerGameObjectReference.value
                    .GetComponent<UnitDialogue>().DialogueBoxPosition.position;
                dialogueBox.transform.position = playerPosition;
                dialogueBox.gameObject.SetActive(true);
                dialogueBox.PopulateShowDialogueBox(ReferenceSingleton<LocalizationManager>.Instance
                    .GetLocalizedString(PrayForAstreaID));
                playerGameObjectReference.value.GetComponent<UnitDialogue>().PlayDialogueSFX();

                // Scheduled on the CoroutineHandler instance rather than on this prop.
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.4f, () =>
                {
                    ReferenceSingleton<InputManager>.Instance.InitializeShrineJoystickInput(this);
                });
            });
        }
        
        public override void OnGoToMap()
        {
            base.OnGoToMap();
            
            // Stops the loop only when shrineProp allowed it to start.
            if (shrineProp)
            {
                ReferenceSingleton<SFXHandler>.Instance.StopSFX(ref shrineSFXLoopSFXEventInstance);
            }
        }
    }
}
