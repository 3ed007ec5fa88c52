/*
 * Keeps a list of the card's active faces and an index into it. Whenever the index, the hidden
 * state or the unit-effects state changes, highlight is passed on and off through
 * CurrentZoomableInstanceOnMouseOverExit. Initialize rebuilds the list, resets all state and
 * enables the component, and DisableDicePreviewJoystickInput turns it off. Each frame, Update
 * checks play first, then select, then the axis. While hidden or onUnitEffects holds,
 * GetCurrentZoomableInstance returns null, so nothing is highlighted or confirmed.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of an open dice card: the axis moves between the six faces (to the nearest
    /// face in that direction) and shows their descriptions. Screens that pick a face pass a
    /// confirm action for select; with double confirm the first select only marks the face. Play
    /// hides and shows the card when the screen gives hide buttons, or else moves to the unit's
    /// effects and back when a unit is given. Closing the card is left to the screen that opened it.
    /// </summary>
    public class DicePreviewJoystickInput : BaseJoystickInput
    {
        private DicePreview dicePreview;
        /// <summary>
        /// Returns true when the screen accepts the face; that clears the mark, so the next double
        /// confirm starts over.
        /// </summary>
        private Func<DiceFaceInstance2D, bool> confirmButtonUpAction;
        private bool hasDoubleConfirm;
        private UnitEffectsJoystickInput unitEffectsJoystickInput;
        private Button hideButton;
        private Button unhideButton;

        /// <summary>
        /// Holds only the faces active when Initialize ran; faces turned on later are not in it.
        /// </summary>
        private readonly List<ZoomableInstance> diceFaces = new List<ZoomableInstance>();
        [ShowNonSerializedField] private int currentIndex;
        [ShowNonSerializedField] private bool updateEnabled;
        [ShowNonSerializedField] private bool hidden;
        [ShowNonSerializedField] private bool onUnitEffects;
        /// <summary>
        /// The face picked by the first select under double confirm. A second select on the same
        /// face confirms it.
        /// </summary>
        private ZoomableInstance markedDiceFace;

        protected override ZoomableInstance GetCurrentZoomableInstance()
        {
            // Null means nothing to highlight or confirm. An empty list, for example, leaves index
            // 0 out of range.
            if (onUnitEffects || hidden || currentIndex < 0 || currentIndex >= diceFaces.Count)
                return null;

            return diceFaces[currentIndex];
        }

        public void Initialize(DicePreview dicePreview, bool diceReward, Func<DiceFaceInstance2D, bool> confirmButtonUpAction, bool hasDoubleConfirm,
            UnitEffectsJoystickInput unitEffectsJoystickInput, Button hideButton, Button unhideButton)
        {
            // Initializing again while enabled first clears the old highlight and hands
            // unit-effects input back.
            if (enabled)
            {
                DisableDicePreviewJoystickInput();
            }

            this.dicePreview = dicePreview;
            this.confirmButtonUpAction = confirmButtonUpAction;
            this.hasDoubleConfirm = hasDoubleConfirm;
            this.unitEffectsJoystickInput = unitEffectsJoystickInput;
            this.hideButton = hideButton;
            this.unhideButton = unhideButton;

            diceFaces.Clear();
            foreach (DiceFaceInstance2D diceFaceInstance2D in dicePreview.DiceFaceInstance2Ds)
            {
                if (diceFaceInstance2D && diceFaceInstance2D.gameObject.activeInHierarchy)
                {
                    diceFaces.Add(diceFaceInstance2D);
                }
            }

            currentIndex = 0;
            hidden = false;
            onUnitEffects = false;
            markedDiceFace = null;
            // Input starts live on the first face, which is highlighted just below.
            updateEnabled = true;

            CurrentZoomableInstanceOnMouseOverExit(true);
            enabled = true;
        }

        public void DisableDicePreviewJoystickInput()
        {
            CurrentZoomableInstanceOnMouseOverExit(false);

            if (onUnitEffects && unitEffectsJoystickInput)
            {
                unitEffectsJoystickInput.Disable();
            }

            onUnitEffects = false;
            markedDiceFace = null;
            enabled = false;
        }

        /// <summary>
        /// Pauses the card's input while a popup of the screen is open (false) and resumes it on
        /// the same face (true).
        /// </summary>
        public void ToggleUpdateDicePreviewJoystickInput(bool value)
        {
            // A repeated value returns early, so the highlight is never toggled twice.
            if (updateEnabled == value) return;

            updateEnabled = value;
            CurrentZoomableInstanceOnMouseOverExit(value);
        }

        private void Update()
        {
            if (inputManager.IsPaused || !updateEnabled)
                return;

            // Play is read before the hidden and unit-effects checks because it is the only way
            // back out of those states.
            if (inputManager.GetPlayButtonUp())
            {
                PlayButtonInput();
                return;
            }

            if (hidden || onUnitEffects)
                return;

            if (inputManager.GetSelectButtonUp())
            {
                ConfirmButtonInput();
                return;
            }

            Vector2 direction = GetAxisDirection();
            if (direction != Vector2.zero)
            {
                // The same index means no face lies in that direction, so the highlight stays
                // where it is.
                int newIndex = GetNearestIndexInDirection(diceFaces, currentIndex, direction);
                if (newIndex != currentIndex)
                {
                    // The old face loses its highlight before the index moves, then the new face
                    // gains it.
                    CurrentZoomableInstanceOnMouseOverExit(false);
                    currentIndex = newIndex;
                    CurrentZoomableInstanceOnMouseOverExit(true);
                }
            }
        }

        private void PlayButtonInput()
        {
            // Hide buttons take priority; unit effects are used only when either button is
            // missing.
            if (hideButton && unhideButton)
            {
                if (!hidden)
                {
                    // The highlight is removed before the card hides and restored only after it is
                    // shown again.
                    CurrentZoomableInstanceOnMouseOverExit(false);
                    hidden = true;
                    ClickButton(hideButton);
                }
                else
                {
                    hidden = false;
                    ClickButton(unhideButton);
                    CurrentZoomableInstanceOnMouseOverExit(true);
                }
            }
            else if (unitEffectsJoystickInput)
            {
                if (onUnitEffects)
                {
                    unitEffectsJoystickInput.Disable();
                    onUnitEffects = false;
                    CurrentZoomableInstanceOnMouseOverExit(true);
                }
                else
                {
                    CurrentZoomableInstanceOnMouseOverExit(false);
                    onUnitEffects = true;
                    unitEffectsJoystickInput.Enable();
                }
            }
        }

        private void ConfirmButtonInput()
        {
            if (confirmButtonUpAction == null) return;

            ZoomableInstance currentZoomableInstance = GetCurrentZoomableInstance();
            if (!currentZoomableInstance) return;

            // Under double confirm, a select on a different face moves the mark: selecting face 2,
            // then face 4, needs one more select on face 4.
            if (hasDoubleConfirm && markedDiceFace != currentZoomableInstance)
            {
                markedDiceFace = currentZoomableInstance;
                return;
            }

            // If the screen rejects the face, the mark stays, so the next select retries without
            // marking again.
            if (confirmButtonUpAction(currentZoomableInstance as DiceFaceInstance2D))
            {
                markedDiceFace = null;
            }
        }
    }
}
