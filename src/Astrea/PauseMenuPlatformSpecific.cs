/*
 * Drives the pause menu from a joystick, plus the default keys from the base class. When the game
 * isn't paused, start clicks the settings button. When it is paused, up and down move a highlight
 * through the options, select clicks the highlighted button, cancel moves the highlight back to
 * resume, and start clicks resume. Start builds button arrays that run parallel to options. The
 * public event methods raise flags for the settings, quit and main-menu panels, which stop Update
 * until the panel closes.
 */
using DG.Tweening;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.Events;
using System;

namespace Astrea
{
    public class PauseMenuPlatformSpecific : PlatformSpecificUtilityWithDefaultKeysUpdate
    {
        /// <summary>
        /// Looked up through the singleton on every access; it is never cached.
        /// </summary>
        InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        [Header("References")]
        [SerializeField] ZoomableInstance[] removeOptions;
        [SerializeField] List<ZoomableInstance> options;
        [SerializeField] GalreNia.Variables.ZoomableInstanceReference SettingsButtonZoomableInstanceReference;
        [SerializeField] GalreNia.Variables.BoolReference IsPaused;

        /// <summary>
        /// Both arrays are filled once in Start by index, so options must keep the same length and
        /// order afterwards.
        /// </summary>
        Button[] buttons;
        PauseMenuButton[] pauseMenuButtons;

        /// <summary>
        /// Cancel, start and MouseOverOnResume all treat option 0 as resume.
        /// </summary>
        [SerializeField] const int RESUME_INDEX = 0;
        bool isOnSettings = false;
        bool isOnQuitPanel = false;
        bool isOnMainMenuPanel = false;

        /// <summary>
        /// Index of the highlighted option, kept between 0 and options.Count - 1; it is kept while
        /// a panel is open, so the exit handlers highlight the same option again.
        /// </summary>
        int currentIndex = 0;

        private void Start()
        {
            buttons = new Button[options.Count];
            pauseMenuButtons = new PauseMenuButton[options.Count];

            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i] = options[i].GetComponent<Button>();
                pauseMenuButtons[i] = options[i].GetComponent<PauseMenuButton>();
            }
        }

        void Update()
        {
            // Without a joystick nothing here runs, not even the default-key checks.
            if (!inputManager.IsJoystickBeingUsed) return;
            // While a sub-panel is open, its input must not also move the pause highlight.
            if (isOnSettings || isOnQuitPanel || isOnMainMenuPanel) return;

            if (!IsPaused.Value)
            {
                if (inputManager.GetStartButtonUp())
                {
                    SettingsButtonZoomableInstanceReference.Value.GetComponent<MouseOverButtons>().ClickButton();
                }
                return;
            }

            // The non-short-circuit | evaluates both sides, so the default-key check runs every
            // frame.
            bool axisUp = inputManager.GetVerticalAxisUp() | HasDefaultKeyboardUp();
            bool axisDown = inputManager.GetVerticalAxisDown() | HasDefaultKeyboardDown();
            bool select = inputManager.GetSelectButtonUp() | HasDefaultKeyboardSelect();

            UpdateDefaultKeysInput();

            HandleOptions(axisUp, axisDown, select);
        }

        /// <summary>
        /// Only the first matching input acts in a frame: up, then down, select, cancel and start.
        /// For example, up at index 0 un-highlights 0, clamps -1 back to 0 and highlights 0 again.
        /// </summary>
        void HandleOptions(bool axisUp, bool axisDown, bool select)
        {
            if (axisUp)
            {
                MouseExitOption(currentIndex);
                currentIndex--;
                if (currentIndex < 0) currentIndex = 0;
                MouseOverOption(currentIndex);
            }
            else if (axisDown)
            {
                MouseExitOption(currentIndex);
                currentIndex++;
                if (currentIndex >= options.Count) currentIndex = options.Count - 1;
                MouseOverOption(currentIndex);
            }
            else if (select)
            {
                // The highlight is cleared but currentIndex is kept, so it can be restored when a
                // panel closes.
                MouseExitOption(currentIndex);
                SelectOption(currentIndex);
            }
            else if (inputManager.GetCancelButtonUp())
            {
                MouseExitOption(currentIndex);
                currentIndex = RESUME_INDEX;
                MouseOverOption(currentIndex);
            }
            else if (inputManager.GetStartButtonUp())
            {
                MouseExitOption(currentIndex);
                SelectOption(RESUME_INDEX);
            }
        }

        void SelectOption(int index)
        {
            buttons[index].onClick.Invoke();
        }

        void MouseExitOption(int index)
        {
            options[index].OnMouseExit();
        }

        void MouseOverOption(int index)
        {
            options[index].OnMouseOver();
        }

        /// <summary>
        /// Does not un-highlight the previous option; it only moves the index and highlights
        /// resume.
        /// </summary>
        void MouseOverOnResume()
        {
            currentIndex = RESUME_INDEX;
            MouseOverOption(currentIndex);
        }

        #region Events

        public void OnOptionsButtonPressed()
        {
            if (inputManager.IsJoystickBeingUsed)
            {
                // Resume is highlighted one frame after the press, not immediately.
                InvokeAlternatives.InvokeAfterFrame(this, () =>
                {
                    MouseOverOnResume();
                });
            }
        }

        public void OnEnterSettingsButtonPressed()
        {
            if (inputManager.IsJoystickBeingUsed)
            {
                // Flags are only set when a joystick is in use, so a panel opened without one
                // never blocks Update.
                isOnSettings = true;
            }
        }

        public void OnExitSettingsButtonPressed()
        {
            if (inputManager.IsJoystickBeingUsed)
            {
                MouseOverOption(currentIndex);
                // Update stays blocked for 0.35 s after the highlight returns, while the quit and
                // main-menu panels clear their flag after one frame.
                InvokeAlternatives.InvokeRealtime(this, 0.35f, () =>
                {
                    isOnSettings = false;
                });
            }
        }

        public void OnEnterQuitPanel()
        {
            if (inputManager.IsJoystickBeingUsed)
            {
                isOnQuitPanel = true;
            }
        }

        public void OnExitQuitPanel()
        {
            if (inputManager.IsJoystickBeingUsed)
            {
                MouseOverOption(currentIndex);
                InvokeAlternatives.InvokeAfterFrame(this, () =>
                {
                    isOnQuitPanel = false;
                });
            }
        }

        public void OnEnterMainMenPanel()
        {
            if (inputManager.IsJoystickBeingUsed)
            {
                isOnMainMenuPanel = true;
            }
        }

        public void OnExitMainMenuPanel()
        {
            if (inputManager.IsJoystickBeingUsed)
            {
                MouseOverOption(currentIndex);
                InvokeAlternatives.InvokeAfterFrame(this, () =>
                {
                    isOnMainMenuPanel = false;
                });
            }
        }

        #endregion
    }
}
