/*
 * Initialize stores the panel and its callbacks, collects the visible cards of the current page
 * and enables the component. From then on Update handles at most one input per frame, in a fixed
 * order: closing an open card, the hide toggle, the page turns, select, inspect, cancel, and the
 * axis last. The highlight is always turned off on the current card before the index or page
 * changes and turned back on for the new one. Three flags gate input: updateEnabled pauses
 * everything, dicePreviewOn leaves only the close buttons, and hidden leaves only the play button.
 * DisableAllDicePanelJoystickInput closes any open card, drops the highlight and disables the
 * component, so Update stops until Initialize runs again.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of a dice pool panel: the axis moves over the dice cards of the page and
    /// the shoulders turn the pages. Select hands the card to the panel's confirm action (choose,
    /// forge...), inspect opens the card's faces, and cancel leaves through the back or skip
    /// button when the panel allows it. While a card is open, cancel or inspect closes it again.
    /// </summary>
    public class AllDicePanelJoystickInput : BaseJoystickInput
    {
        private DicePoolPanel dicePoolPanel;
        private bool checkForCancelButtonUp;
        /// <summary>
        /// Called on select with the DicePreview of the highlighted card; when null, select does
        /// nothing.
        /// </summary>
        private Action<DicePreview> confirmButtonUpAction;
        /// <summary>
        /// When true, the grid keeps reading input after a select. Otherwise it is fully disabled
        /// before the callback runs.
        /// </summary>
        private bool dontDisableAllDicePanelJoystickInputAfterConfirmButton;
        /// <summary>
        /// Not used by the grid itself; it is passed on to the dice preview input that inspect
        /// opens.
        /// </summary>
        private Func<DiceFaceInstance2D, bool> confirmButtonUpActionDicePreview;

        private readonly List<ZoomableInstance> zoomableDicePreviews = new List<ZoomableInstance>();
        /// <summary>
        /// Index into zoomableDicePreviews, reset to 0 on every page refresh.
        /// </summary>
        [ShowNonSerializedField] private int currentIndex;
        [ShowNonSerializedField] private bool updateEnabled;
        [ShowNonSerializedField] private bool dicePreviewOn;
        [ShowNonSerializedField] private bool hidden;

        protected override ZoomableInstance GetCurrentZoomableInstance()
        {
            // Null while a card is open, while hidden, or when the index is out of range, for
            // example index 0 on a page with no cards, so callers check for null.
            if (dicePreviewOn || hidden || currentIndex < 0 || currentIndex >= zoomableDicePreviews.Count)
                return null;

            return zoomableDicePreviews[currentIndex];
        }

        public void Initialize(DicePoolPanel dicePoolPanel, bool checkForCancelButtonUp, Action<DicePreview> confirmButtonUpAction,
            bool dontDisableAllDicePanelJoystickInputAfterConfirmButton, Func<DiceFaceInstance2D, bool> confirmButtonUpActionDicePreview)
        {
            this.dicePoolPanel = dicePoolPanel;
            this.checkForCancelButtonUp = checkForCancelButtonUp;
            this.confirmButtonUpAction = confirmButtonUpAction;
            this.dontDisableAllDicePanelJoystickInputAfterConfirmButton = dontDisableAllDicePanelJoystickInputAfterConfirmButton;
            this.confirmButtonUpActionDicePreview = confirmButtonUpActionDicePreview;

            dicePreviewOn = false;
            hidden = false;
            updateEnabled = true;

            RefreshPage();
            enabled = true;
        }

        /// <summary>
        /// Takes the cards shown on the current page and highlights the first.
        /// </summary>
        private void RefreshPage()
        {
            // Turns off the highlight of the old card while the list still holds the old page.
            CurrentZoomableInstanceOnMouseOverExit(false);

            zoomableDicePreviews.Clear();
            foreach (ZoomableDicePreview zoomableDicePreview in dicePoolPanel.ZoomableDicePreviews)
            {
                // Destroyed or inactive previews are skipped, so the index only runs over cards
                // that are on screen.
                if (zoomableDicePreview && zoomableDicePreview.gameObject.activeInHierarchy)
                {
                    zoomableDicePreviews.Add(zoomableDicePreview);
                }
            }

            // Each page starts on its first card. With no cards, GetCurrentZoomableInstance
            // returns null from here on.
            currentIndex = 0;
            CurrentZoomableInstanceOnMouseOverExit(true);
        }

        public void DisableAllDicePanelJoystickInput()
        {
            // False avoids highlighting a card that the next line would turn off again.
            // CloseDicePreview does nothing unless a card is open.
            CloseDicePreview(false);
            CurrentZoomableInstanceOnMouseOverExit(false);
            enabled = false;
        }

        /// <summary>
        /// Stops reading input while a popup of the panel (a confirm canvas) is open.
        /// </summary>
        public void DisableUpdate()
        {
            updateEnabled = false;
        }

        /// <summary>
        /// Resumes a frame later, so the press that closed the popup is not read again here.
        /// </summary>
        public void EnableUpdate()
        {
            InvokeAlternatives.InvokeAfterFrame(this, () => updateEnabled = true);
        }

        /// <summary>
        /// The panel opened the chosen card itself; the grid waits until it is closed.
        /// </summary>
        public void SetDicePreviewOnTrue()
        {
            CurrentZoomableInstanceOnMouseOverExit(false);
            dicePreviewOn = true;
        }

        private void CloseDicePreview(bool highlightCard)
        {
            if (!dicePreviewOn) return;

            // Closes the dice preview input that InspectButtonInput opened.
            inputManager.DisableDicePreviewJoystickInput(false);
            dicePreviewOn = false;

            if (highlightCard)
            {
                CurrentZoomableInstanceOnMouseOverExit(true);
            }
        }

        private void Update()
        {
            // No button is read while the game is paused, while the joystick is not in use, or
            // while a popup holds updateEnabled false.
            if (inputManager.IsPauseOrIsJoystickNotBeingUsed() || !updateEnabled)
                return;

            if (dicePreviewOn)
            {
                // Either button closes the card, and the return keeps the same press from also
                // acting on the grid.
                if (inputManager.GetCancelButtonUp() || inputManager.GetInspectButtonUp())
                {
                    CloseDicePreview(true);
                }
                return;
            }

            // This is checked before the hidden guard below, so the same button can also unhide.
            // Only panels with DicePreviewSearchDiceAction react to it.
            if (dicePoolPanel.DicePreviewSearchDiceAction && inputManager.GetPlayButtonUp())
            {
                ToggleHide();
                return;
            }

            if (hidden)
                return;

            if (inputManager.GetLeftShoulderButtonUp())
            {
                // The page only turns when its button is shown, so on the first page the left
                // shoulder does nothing. The return still consumes the press.
                if (dicePoolPanel.PreviousButton.activeSelf)
                {
                    CurrentZoomableInstanceOnMouseOverExit(false);
                    dicePoolPanel.GoToPreviousPage();
                    RefreshPage();
                }
                return;
            }

            if (inputManager.GetRightShoulderButtonUp())
            {
                if (dicePoolPanel.NextButton.activeSelf)
                {
                    CurrentZoomableInstanceOnMouseOverExit(false);
                    dicePoolPanel.GoToNextPage();
                    RefreshPage();
                }
                return;
            }

            if (inputManager.GetSelectButtonUp())
            {
                ConfirmButtonInput();
                return;
            }

            if (inputManager.GetInspectButtonUp())
            {
                InspectButtonInput();
                return;
            }

            if (inputManager.GetCancelButtonUp())
            {
                CancelButtonInput();
                return;
            }

            Vector2 direction = GetAxisDirection();
            if (direction != Vector2.zero)
            {
                // When no card lies in that direction, the same index comes back and the highlight
                // stays where it is.
                int newIndex = GetNearestIndexInDirection(zoomableDicePreviews, currentIndex, direction);
                if (newIndex != currentIndex)
                {
                    CurrentZoomableInstanceOnMouseOverExit(false);
                    currentIndex = newIndex;
                    CurrentZoomableInstanceOnMouseOverExit(true);
                }
            }
        }

        private void ConfirmButtonInput()
        {
            ZoomableInstance currentZoomableInstance = GetCurrentZoomableInstance();
            if (!currentZoomableInstance || confirmButtonUpAction == null) return;

            DicePreview dicePreview = currentZoomableInstance.GetComponent<DicePreview>();
            // The highlight is dropped before the callback, which may change or close the panel.
            CurrentZoomableInstanceOnMouseOverExit(false);

            if (!dontDisableAllDicePanelJoystickInputAfterConfirmButton)
            {
                // This disables the component before the callback runs, so no further press
                // reaches the grid while the panel acts on the choice.
                DisableAllDicePanelJoystickInput();
            }

            confirmButtonUpAction(dicePreview);
        }

        private void InspectButtonInput()
        {
            ZoomableInstance currentZoomableInstance = GetCurrentZoomableInstance();
            if (!currentZoomableInstance) return;

            DicePreview dicePreview = currentZoomableInstance.GetComponent<DicePreview>();
            // From here Update only listens for cancel or inspect to close the card.
            SetDicePreviewOnTrue();
            inputManager.InitializeDicePreviewJoystickInput(false, dicePreview, false, confirmButtonUpActionDicePreview);
        }

        /// <summary>
        /// Leaves through the back button when the panel can go back, else through the skip button
        /// of a reward panel; otherwise a die has to be chosen.
        /// </summary>
        private void CancelButtonInput()
        {
            if (!checkForCancelButtonUp) return;

            // The back button needs three things: the panel can go back, joystick back is not
            // disabled, and the button is visible.
            if (dicePoolPanel.CanGoBack && !dicePoolPanel.DisableJoystickGoBack && dicePoolPanel.BackButton.gameObject.activeInHierarchy)
            {
                DisableAllDicePanelJoystickInput();
                dicePoolPanel.OnEscapePress();
            }
            else if (dicePoolPanel.SkipRewardButton && dicePoolPanel.SkipRewardButton.gameObject.activeInHierarchy)
            {
                DisableAllDicePanelJoystickInput();
                ClickButton(dicePoolPanel.SkipRewardButton.Button);
            }
        }

        private void ToggleHide()
        {
            // Hiding drops the highlight before the click. Unhiding clicks first and then
            // highlights the current card again.
            if (!hidden)
            {
                CurrentZoomableInstanceOnMouseOverExit(false);
                hidden = true;
                ClickButton(dicePoolPanel.HideButton);
            }
            else
            {
                hidden = false;
                ClickButton(dicePoolPanel.UnhideButton);
                CurrentZoomableInstanceOnMouseOverExit(true);
            }
        }
    }
}
