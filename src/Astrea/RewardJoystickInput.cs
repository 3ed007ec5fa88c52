/*
 * Shared joystick driver for reward-style screens: subclasses fill zoomableInstances and supply
 * the skip/leave index, the confirm action and axis handling, while Update routes each frame's
 * input to at most one of them. Each frame the upper HUD input gets the first chance. Only when
 * its Execute reports nothing handled does this class check detail, cancel/skip, play, select and
 * axis input, in that order, stopping at the first that acts. currentIndex is the shared cursor
 * into zoomableInstances, and every move brackets the index change with a false and then a true
 * CurrentZoomableInstanceOnMouseOverExit call. DefaultInitialize enables the component and
 * DisableShopRewardJoystickInput disables it, which starts and stops Update.
 */
using GalreNia.Events;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    public abstract class RewardJoystickInput : BaseJoystickInput
    {
        /// <summary>
        /// Raised with the focused element when DefaultInitialize runs and after any axis move that
        /// the subclass did not fully handle itself.
        /// </summary>
        [SerializeField] protected ZoomableInstanceEvent OnMovedToNewZoomableInstanceShopReward;
        /// <summary>
        /// Index into zoomableInstances of the focused element; GetCurrentZoomableInstance indexes
        /// the list directly, so subclasses must keep it within 0 to Count-1.
        /// </summary>
        [ShowNonSerializedField] protected int currentIndex;
        [ShowNonSerializedField] protected int previewCurrentIndex;
        protected List<ZoomableInstance> zoomableInstances = new List<ZoomableInstance>();
        /// <summary>
        /// Optional hold-to-skip glyph; when it is null, releasing cancel only moves focus to the
        /// skip/leave button and does not confirm it.
        /// </summary>
        protected SkipButtonJoystickKeyboardGlyph skipButtonJoystickKeyboardGlyph;

        protected abstract bool IsShuffleButtonActive();

        protected override ZoomableInstance GetCurrentZoomableInstance()
        {
            return zoomableInstances[currentIndex];
        }
        protected abstract int GetSkipOrLeaveButtonIndex();
        protected abstract void ConfirmButtonInput();
        /// <summary>
        /// Returning true means the subclass has finished the move itself, so Update skips the
        /// re-hover and the moved event.
        /// </summary>
        protected abstract bool AxisInput();

        /// <summary>
        /// While the upper HUD map is open, Update ignores all input.
        /// </summary>
        private bool mapOn => inputManager.UpperHUDJoystickInput.MapOn;

        /// <summary>
        /// Passing false gives the joystick to this class alone by switching off upper HUD
        /// interaction instead of initializing it.
        /// </summary>
        protected void DefaultInitialize(bool enableUpperHUDJoystickinput = true)
        {
            // Hovers the starting element and announces it before Update can run, so listeners see
            // the first focus even if the player never moves.
            CurrentZoomableInstanceOnMouseOverExit(true);
            OnMovedToNewZoomableInstanceShopReward.Raise(GetCurrentZoomableInstance());

            if (enableUpperHUDJoystickinput)
            {
                inputManager.UpperHUDJoystickInput.Initialize(this, false);
                inputManager.UpperHUDJoystickInput.SetJoystickInteraction(true);
            }
            else
            {
                inputManager.UpperHUDJoystickInput.SetJoystickInteraction(false);
            }

            enabled = true;
        }
        /// <summary>
        /// Mirrors OnAfterResumePressed: a focused upper HUD element takes priority over the reward
        /// list, and reward instances get their joystick-specific exit rather than the generic one.
        /// </summary>
        public override void OnAfterOptionPressed()
        {
            ZoomableInstance currentZoomableInstanceUpperHUD = inputManager.UpperHUDJoystickInput.GetCurrentZoomableInstanceUpperHUD();
            if (currentZoomableInstanceUpperHUD)
            {
                currentZoomableInstanceUpperHUD.OnMouseExit();
            }
            else if (GetCurrentZoomableInstance() is RewardZoomableInstance)
            {
                (GetCurrentZoomableInstance() as RewardZoomableInstance).OnMouseExitJoystick();
            }
            else
            {
                CurrentZoomableInstanceOnMouseOverExit(false);
            }
        }
        public override void OnAfterResumePressed()
        {
            ZoomableInstance currentZoomableInstanceUpperHUD = inputManager.UpperHUDJoystickInput.GetCurrentZoomableInstanceUpperHUD();
            if (currentZoomableInstanceUpperHUD)
            {
                currentZoomableInstanceUpperHUD.OnMouseOver();
            }
            else if (GetCurrentZoomableInstance() is RewardZoomableInstance)
            {
                (GetCurrentZoomableInstance() as RewardZoomableInstance).OnMouseOverJoystick();
            }
            else
            {
                CurrentZoomableInstanceOnMouseOverExit(true);
            }
        }

        /// <summary>
        /// Nothing happens for a non-interactable button. Otherwise this input is disabled unless
        /// the caller opts out, hover is dropped, and only then does the click run, so the click
        /// handler already sees that state.
        /// </summary>
        protected void NonRewardButtonsConfirmButtonPressed(bool dontDisableShopRewardJoystickInput = false)
        {
            ZoomableInstance zoomableInstance = GetCurrentZoomableInstance();
            UnityEngine.UI.Button button = zoomableInstance.GetComponent<UnityEngine.UI.Button>();
            if (button.interactable)
            {
                if(!dontDisableShopRewardJoystickInput)
                    DisableShopRewardJoystickInput();
                zoomableInstance.OnMouseExit();
                button.onClick.Invoke();
            }
        }

        private void Update()
        {
            if (inputManager.IsPauseOrIsJoystickNotBeingUsed())
                return;

            if (mapOn)
                return;

            if (!inputManager.IsJoystickInteractionEnabled)
                return;

            // Execute returning true means the upper HUD consumed this frame, so none of the
            // reward handling below runs.
            if (!inputManager.UpperHUDJoystickInput.Execute())
            {
                if (DetailButtonInput())
                    return;

                if(skipButtonJoystickKeyboardGlyph)
                {
                    // A confirmed hold moves focus to the skip/leave button and confirms it in one
                    // step, then resets the glyph so it does not fire again next frame.
                    if (skipButtonJoystickKeyboardGlyph.IsSkipConfirmed())
                    {
                        CurrentZoomableInstanceOnMouseOverExit(false);
                        currentIndex = GetSkipOrLeaveButtonIndex();
                        CurrentZoomableInstanceOnMouseOverExit(true);
                        ConfirmButtonInput();
                        skipButtonJoystickKeyboardGlyph.Reset();
                        return;
                    }
                    else if (inputManager.GetCancelButtonDown())
                    {
                        // Cancel press and release go to the glyph, which tracks the hold; if
                        // neither happens this frame, play, select and axis input are still
                        // checked below.
                        skipButtonJoystickKeyboardGlyph.PressedDownSkipButton();
                        return;
                    }
                    else if (inputManager.GetCancelButtonUp())
                    {
                        skipButtonJoystickKeyboardGlyph.PressedUpSkipButton();
                        return;
                    }
                }
                else if (inputManager.GetCancelButtonUp())
                {
                    CurrentZoomableInstanceOnMouseOverExit(false);
                    // -1 means the subclass has no skip or leave button, so focus stays where it
                    // is; a return of 4 instead moves the cursor to element 4 and hovers it.
                    int newIndex = GetSkipOrLeaveButtonIndex();
                    if (newIndex != -1)
                    {
                        currentIndex = newIndex;
                    }
                    CurrentZoomableInstanceOnMouseOverExit(true);
                    return;
                }

                if (inputManager.GetPlayButtonUp())
                {
                    PlayButtonInput();
                    return;
                }

                if (inputManager.GetSelectButtonUp())
                {
                    ConfirmButtonInput();
                    return;
                }
                if (inputManager.GetAxisInput())
                {
                    // Unhover comes first because AxisInput may change currentIndex; the re-hover
                    // and the event below then target the new element.
                    CurrentZoomableInstanceOnMouseOverExit(false);
                    if (AxisInput())
                    {
                        return;
                    }
                    CurrentZoomableInstanceOnMouseOverExit(true);
                    OnMovedToNewZoomableInstanceShopReward.Raise(GetCurrentZoomableInstance());
                    return;
                }
            }
        }
        /// <summary>
        /// Hook for subclasses; returning true ends the frame before skip and the other buttons are
        /// checked.
        /// </summary>
        protected virtual bool DetailButtonInput() 
        { 
            return false; 
        }

        protected virtual void PlayButtonInput() { }

        /// <summary>
        /// The unhover runs while currentIndex still points at the focused element; after enabled =
        /// false, Update stops until DefaultInitialize enables the component again.
        /// </summary>
        public void DisableShopRewardJoystickInput()
        {
            CurrentZoomableInstanceOnMouseOverExit(false);
            enabled = false;
            inputManager.UpperHUDJoystickInput.OnToggleUpperHUDJoystickGlyphEvent.Raise(false);
            GameStateManager.Instance.SetDisableCurrentStateInput(false);
        }
    }
}
