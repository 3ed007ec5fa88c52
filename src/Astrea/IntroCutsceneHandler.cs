/*
 * Plays an intro cutscene made of numbered localized text lines. NextCutsceneText waits,
 * increments a counter, and shows the text keyed by the base ID plus that counter, replaying its
 * tween. The player can advance only after SetCanExecuteTextFade: a mouse click or the joystick
 * select button plays the fade-out tween and clears the flag. InvokeAfterTextAnimationAction fires
 * the event belonging to the line last shown. Joystick input also drives the options button and a
 * hold-to-skip glyph that returns to the main menu.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace Astrea
{
    public class IntroCutsceneHandler : MonoBehaviour
    {
        [Header("Joystick")]
        [SerializeField]
        private GalreNia.Variables.BoolReference isJoystickBeingUsed;

        [Header("Handler")]
        [SerializeField]
        private GameController gameController;

        [Header("afterTextAction")]
        [SerializeField]
        private UnityEvent[] afterTextAnimationAction;

        [Header("Localization ID")]
        [SerializeField]
        private string cutsceneTextID;

        [Header("Components")]
        [SerializeField]
        private TextMeshProUGUI cutsceneText;
        [SerializeField]
        private DOTweenAnimation cutsceneTextDoTween;
        [SerializeField]
        private DOTweenAnimation fadeOutCutsceneTextDoTweenAnimation;
        [SerializeField]
        private GalreNia.Events.VoidEvent OnEscapePress;
        [SerializeField]
        private GameObject mouseVersionTextGameObject;
        [SerializeField]
        private GameObject joystickVersionTextGameObject;
        [SerializeField]
        private Image[] setingsButtonImages;

        [Header("Skip Button")]
        [SerializeField]
        private SkipButtonJoystickKeyboardGlyph skipButtonJoystickKeyboardGlyph;
        
        /// <summary>
        /// Set by SetCanExecuteTextFade and cleared by Next, so each line can be advanced only
        /// once.
        /// </summary>
        private bool canExecuteTextFade;
        /// <summary>
        /// Starts at 0, and the first NextCutsceneText raises it to 1. With an ID of "intro_", the
        /// first key read is "intro_1".
        /// </summary>
        private int counter;
        private float delay;
        /// <summary>
        /// Advancing requires this to be null; NextCutsceneTextCoroutine sets it to null when it
        /// finishes.
        /// </summary>
        private Coroutine coroutine;

        private string cutsceneTextIDWithCounter { get => (cutsceneTextID + counter.ToString()); }
        private InputManager inputManager { get => ReferenceSingleton<InputManager>.Instance; }

        private void Start()
        {
        }

        private void Update()
        {
            // While the game is paused, no input is handled here.
            if (ReferenceSingleton<InputManager>.Instance.IsPaused)
            {
                return;
            }

            // Everything after this block runs only with a joystick; mouse advancing goes through
            // OnPointerClick instead.
            if (isJoystickBeingUsed.Value)
            {
                if (ReferenceSingleton<InputManager>.Instance.GetStartButtonUp())
                {
                    inputManager.OptionsButtonPressed();
                    OnEscapePress?.Raise();
                }
            }
            else
            {
                return;
            }

            // Because of the else-if chain, a cancel press is ignored in a frame where select
            // advances the text.
            if (canExecuteTextFade && coroutine == null && inputManager.GetSelectButtonUp())
            {
                Next();
            }
            else if (inputManager.GetCancelButtonDown())
            {
                skipButtonJoystickKeyboardGlyph.PressedDownSkipButton();
            }
            else if (inputManager.GetCancelButtonUp())
            {
                skipButtonJoystickKeyboardGlyph.PressedUpSkipButton();
            }

            // The glyph is reset before leaving for the main menu.
            if (skipButtonJoystickKeyboardGlyph.IsSkipConfirmed())
            {
                skipButtonJoystickKeyboardGlyph.Reset();
                gameController.GoToMainMenu();
            }

        }

        public void OnPointerClick()
        {
            // Ignored in joystick mode, so the click path and the joystick path never both advance
            // the same line.
            if (isJoystickBeingUsed.Value || ReferenceSingleton<InputManager>.Instance.IsPaused)
            {
                return;
            }
            if (canExecuteTextFade && coroutine == null)
            {
                Next();
            }
        }

        public void SetCanExecuteTextFade()
        {
            canExecuteTextFade = true;
        }

        private void Next()
        {
            // Rewound first so the fade-out replays from its start for every line.
            fadeOutCutsceneTextDoTweenAnimation.DORewind();
            fadeOutCutsceneTextDoTweenAnimation.DOPlay();
            canExecuteTextFade = false;
        }

        public void NextCutsceneText(float nextTextDelay)
        {
            StartCoroutine(NextCutsceneTextCoroutine(nextTextDelay));
        }

        private IEnumerator NextCutsceneTextCoroutine(float nextTextDelay)
        {
            // The counter is raised only after the wait, so the key reflects the new line only
            // once the delay has passed.
            yield return new WaitForSeconds(nextTextDelay);

            counter++;

            string localizedText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(cutsceneTextIDWithCounter);
            
            cutsceneText.SetText(localizedText, true);
            cutsceneTextDoTween.DORewind();
            cutsceneTextDoTween.DOPlay();
            coroutine = null;
        }

        public void InvokeAfterTextAnimationAction(float delay)
        {
            StartCoroutine(InvokeAfterTextAnimationActionCoroutine(delay));
        }

        private IEnumerator InvokeAfterTextAnimationActionCoroutine(float delay)
        {
            yield return new WaitForSeconds(delay);

            // Needs counter to be at least 1, meaning NextCutsceneText has completed once; the
            // array must also cover every line number reached.
            afterTextAnimationAction[counter - 1].Invoke();
        }

        public void OnExitSettingsButtonPressed()
        {
            // Deferred one frame, so the frame of the exit press still counts as paused and Update
            // ignores that press.
            this.InvokeAfterFrame(() => 
            {
                ReferenceSingleton<InputManager>.Instance.SetPauseGame(false);
                BackgroundMusic.instance.GameResume();
                Time.timeScale = 1f;
            });
        }

        public void OnInputChangedToMouseToggleObjects(bool value)
        {
            // Mouse mode shows the mouse text and the settings button images; joystick mode shows
            // only the joystick text.
            mouseVersionTextGameObject.SetActive(value);
            setingsButtonImages.InteractThroughItems((image) => image.enabled = value);
            joystickVersionTextGameObject.SetActive(!value);
        }
    }
}
