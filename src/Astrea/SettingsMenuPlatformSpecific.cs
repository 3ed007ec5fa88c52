using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Gamepad and default-key navigation of the settings menu. The tab row sits on top: left and
    /// right (or the shoulders) change tab, down enters the tab's options. Up and down move
    /// through the options, left and right step a slider, select clicks the option, and cancel
    /// clicks the back button. On the controls tab, going down hands the input to the control
    /// mapper's joystick input until it leaves its list upwards (back to the tabs) or downwards
    /// (to the buttons at the bottom).
    /// </summary>
    public class SettingsMenuPlatformSpecific : PlatformSpecificUtilityWithDefaultKeysUpdate
    {
        [Serializable]
        private class SettingsTab
        {
            public GameObject tabButton;
            public List<GameObject> options = new List<GameObject>();
            public bool controlMapperTab;
        }

        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        [Header("Settings Tabs")]
        [SerializeField] private List<SettingsTab> tabs = new List<SettingsTab>();

        [Header("Bottom Buttons")]
        // Apply, revert and the like, left to right.
        [SerializeField] private List<GameObject> bottomButtons = new List<GameObject>();
        [SerializeField] private Button backButton;

        [Header("Sliders")]
        // Share of a slider's range moved per press.
        [SerializeField] private float sliderStep = 0.05f;

        private enum Row { Tabs, Options, BottomButtons, ControlMapper }

        private bool isSettingsMenuActive;
        private Row currentRow = Row.Tabs;
        private int currentTabIndex;
        private int currentOptionIndex;
        private int currentBottomButtonIndex;

        private void Update()
        {
            if (!isSettingsMenuActive || !inputManager.IsJoystickBeingUsed)
            {
                return;
            }

            // The control mapper's own joystick input drives the input until it calls back.
            if (currentRow == Row.ControlMapper)
            {
                return;
            }

            bool up = inputManager.GetVerticalAxisUp() | HasDefaultKeyboardUp();
            bool down = inputManager.GetVerticalAxisDown() | HasDefaultKeyboardDown();
            bool left = inputManager.GetHorizontalAxisLeft() | HasDefaultKeyboardLeft();
            bool right = inputManager.GetHorizontalAxisRight() | HasDefaultKeyboardRight();
            bool select = inputManager.GetSelectButtonUp() | HasDefaultKeyboardSelect();

            // Read after the default keys, so this frame's key state is used first.
            UpdateDefaultKeysInput();

            if (inputManager.GetLeftShoulderButtonUp())
            {
                ChangeTab(-1);
            }
            else if (inputManager.GetRightShoulderButtonUp())
            {
                ChangeTab(1);
            }
            else if (up)
            {
                MoveUp();
            }
            else if (down)
            {
                MoveDown();
            }
            else if (left)
            {
                MoveHorizontal(-1);
            }
            else if (right)
            {
                MoveHorizontal(1);
            }
            else if (select)
            {
                ClickItem(currentSelectedObject);
            }
            else if (inputManager.GetCancelButtonUp())
            {
                backButton.onClick.Invoke();
            }
        }

        #region Navigation

        private void MoveUp()
        {
            switch (currentRow)
            {
                case Row.Options:
                    if (currentOptionIndex > 0)
                    {
                        currentOptionIndex--;
                        ChangeSelectedItem(CurrentTab.options[currentOptionIndex]);
                    }
                    else
                    {
                        SelectTabRow();
                    }
                    break;
                case Row.BottomButtons:
                    if (CurrentTab.controlMapperTab)
                    {
                        EnterControlMapper();
                    }
                    else if (CurrentTab.options.Count > 0)
                    {
                        SelectOption(CurrentTab.options.Count - 1);
                    }
                    else
                    {
                        SelectTabRow();
                    }
                    break;
            }
        }

        private void MoveDown()
        {
            switch (currentRow)
            {
                case Row.Tabs:
                    if (CurrentTab.controlMapperTab)
                    {
                        EnterControlMapper();
                    }
                    else if (CurrentTab.options.Count > 0)
                    {
                        SelectOption(0);
                    }
                    else
                    {
                        SelectBottomButtons();
                    }
                    break;
                case Row.Options:
                    if (currentOptionIndex < CurrentTab.options.Count - 1)
                    {
                        currentOptionIndex++;
                        ChangeSelectedItem(CurrentTab.options[currentOptionIndex]);
                    }
                    else
                    {
                        SelectBottomButtons();
                    }
                    break;
            }
        }

        private void MoveHorizontal(int step)
        {
            switch (currentRow)
            {
                case Row.Tabs:
                    ChangeTab(step);
                    break;
                case Row.Options:
                    Slider slider = currentSelectedObject.GetComponentInChildren<Slider>();
                    if (slider != null)
                    {
                        // Whole-number sliders move one value a press.
                        slider.value += step * (slider.wholeNumbers ? 1f : sliderStep * (slider.maxValue - slider.minValue));
                    }
                    break;
                case Row.BottomButtons:
                    if (bottomButtons.Count > 0)
                    {
                        currentBottomButtonIndex = Mathf.Clamp(currentBottomButtonIndex + step, 0, bottomButtons.Count - 1);
                        ChangeSelectedItem(bottomButtons[currentBottomButtonIndex]);
                    }
                    break;
            }
        }

        /// <summary>
        /// Clicks the next tab's button, clamped at both ends, and goes back to the tab row.
        /// </summary>
        private void ChangeTab(int step)
        {
            int tabIndex = Mathf.Clamp(currentTabIndex + step, 0, tabs.Count - 1);
            if (tabIndex == currentTabIndex && currentRow == Row.Tabs)
            {
                return;
            }

            currentTabIndex = tabIndex;
            ClickItem(CurrentTab.tabButton);
            SelectTabRow();
        }

        private void SelectTabRow()
        {
            currentRow = Row.Tabs;
            ChangeSelectedItem(CurrentTab.tabButton);
        }

        private void SelectOption(int optionIndex)
        {
            currentRow = Row.Options;
            currentOptionIndex = optionIndex;
            ChangeSelectedItem(CurrentTab.options[currentOptionIndex]);
        }

        private void SelectBottomButtons()
        {
            if (bottomButtons.Count == 0)
            {
                return;
            }

            currentRow = Row.BottomButtons;
            currentBottomButtonIndex = 0;
            ChangeSelectedItem(bottomButtons[currentBottomButtonIndex]);
        }

        private void EnterControlMapper()
        {
            ChangeSelectedItem(null);
            currentRow = Row.ControlMapper;

            controlMapperManager.InitializeJoystick(this, OnLeaveControlMapperUp, OnLeaveControlMapperDown);
        }

        /// <summary>
        /// Called by the control mapper's joystick input when it leaves its list upwards.
        /// </summary>
        private void OnLeaveControlMapperUp()
        {
            SelectTabRow();
        }

        /// <summary>
        /// Called by the control mapper's joystick input when it leaves its list downwards.
        /// </summary>
        private void OnLeaveControlMapperDown()
        {
            if (bottomButtons.Count == 0)
            {
                SelectTabRow();
                return;
            }

            SelectBottomButtons();
        }

        private SettingsTab CurrentTab => tabs[currentTabIndex];

        #endregion

        #region Events

        /// <summary>
        /// The menu opens on the first tab's button.
        /// </summary>
        public void OnEnterSettingsButtonPressed()
        {
            isSettingsMenuActive = true;
            currentTabIndex = 0;
            ResetInputDelay();

            if (inputManager.IsJoystickBeingUsed)
            {
                // A frame later, so the press that opened the menu is not read by it too.
                InvokeAlternatives.InvokeAfterFrame(this, () =>
                {
                    ClickItem(CurrentTab.tabButton);
                    SelectTabRow();
                });
            }
        }

        public void OnExitSettingsButtonPressed()
        {
            if (currentRow == Row.ControlMapper)
            {
                inputManager.DisableControlMapperManagerJoystickInput();
            }

            ChangeSelectedItem(null);
            currentRow = Row.Tabs;
            isSettingsMenuActive = false;
        }

        /// <summary>
        /// A switch to the mouse drops the highlight; a switch back to the gamepad puts it on the
        /// tab row.
        /// </summary>
        public void OnInputChangedToMouse(bool value)
        {
            if (!isSettingsMenuActive)
            {
                return;
            }

            if (value)
            {
                if (currentRow == Row.ControlMapper)
                {
                    inputManager.DisableControlMapperManagerJoystickInput();
                }
                ChangeSelectedItem(null);
                currentRow = Row.Tabs;
            }
            else
            {
                SelectTabRow();
            }
        }

        #endregion
    }
}
