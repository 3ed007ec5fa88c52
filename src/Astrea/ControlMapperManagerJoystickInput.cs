using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the controls grid of the settings: the axis moves over the binding
    /// buttons row by row, scrolling the list along, and select opens the highlighted binding.
    /// Moving up from the first row (or cancel) and down from the last row hand the input back to
    /// the settings menu through the given actions.
    /// </summary>
    public class ControlMapperManagerJoystickInput : BaseJoystickInput
    {
        private ControlMapperManager controlMapperManager;
        private Action onLeaveUpAction;
        private Action onLeaveDownAction;

        [ShowNonSerializedField] private int lineIndex;
        [ShowNonSerializedField] private int elementIndex;

        private List<List<ZoomableInstance>> lines => controlMapperManager.CurrentControlsButtonListList;

        protected override ZoomableInstance GetCurrentZoomableInstance()
        {
            if (controlMapperManager == null || lines == null || lineIndex < 0 || lineIndex >= lines.Count)
                return null;

            List<ZoomableInstance> line = lines[lineIndex];
            if (elementIndex < 0 || elementIndex >= line.Count)
                return null;

            return line[elementIndex];
        }

        public void Initialize(ControlMapperManager controlMapperManager, SettingsMenuPlatformSpecific settingsMenuPlatformSpecific, Action onLeaveUpAction, Action onLeaveDownAction)
        {
            this.controlMapperManager = controlMapperManager;
            this.onLeaveUpAction = onLeaveUpAction;
            this.onLeaveDownAction = onLeaveDownAction;

            lineIndex = 0;
            elementIndex = 0;

            CurrentZoomableInstanceOnMouseOverExit(true);
            UpdateScrollbar();
            enabled = true;
        }

        public void Disable()
        {
            CurrentZoomableInstanceOnMouseOverExit(false);
            enabled = false;
        }

        private void Update()
        {
            if (inputManager.IsPaused || lines == null || lines.Count == 0)
                return;

            if (inputManager.GetSelectButtonUp())
            {
                ClickButton(GetCurrentZoomableInstance());
                return;
            }

            if (inputManager.GetCancelButtonUp())
            {
                Leave(onLeaveUpAction);
                return;
            }

            if (inputManager.GetHorizontalAxisRight())
            {
                MoveTo(lineIndex, elementIndex + 1);
            }
            else if (inputManager.GetHorizontalAxisLeft())
            {
                MoveTo(lineIndex, elementIndex - 1);
            }
            else if (inputManager.GetVerticalAxisUp())
            {
                if (lineIndex == 0)
                    Leave(onLeaveUpAction);
                else
                    MoveTo(lineIndex - 1, elementIndex);
            }
            else if (inputManager.GetVerticalAxisDown())
            {
                if (lineIndex == lines.Count - 1)
                    Leave(onLeaveDownAction);
                else
                    MoveTo(lineIndex + 1, elementIndex);
            }
        }

        /// <summary>
        /// The element index is kept inside the new row, so a shorter row takes its last button.
        /// </summary>
        private void MoveTo(int newLineIndex, int newElementIndex)
        {
            List<ZoomableInstance> line = lines[newLineIndex];
            if (line.Count == 0) return;

            newElementIndex = Mathf.Clamp(newElementIndex, 0, line.Count - 1);
            if (newLineIndex == lineIndex && newElementIndex == elementIndex) return;

            CurrentZoomableInstanceOnMouseOverExit(false);
            lineIndex = newLineIndex;
            elementIndex = newElementIndex;
            CurrentZoomableInstanceOnMouseOverExit(true);

            UpdateScrollbar();
        }

        private void Leave(Action onLeaveAction)
        {
            Disable();

            if (onLeaveAction != null)
            {
                onLeaveAction();
            }
        }

        /// <summary>
        /// The first row shows the top of the list (1) and the last row its bottom (0).
        /// </summary>
        private void UpdateScrollbar()
        {
            if (lines == null || lines.Count < 2) return;

            controlMapperManager.Scrollbar.value = 1f - (float)lineIndex / (lines.Count - 1);
        }
    }
}
