/*
 * Joystick navigation for the run stats screen. A cursor made of currentState plus lineIndex and
 * elementIndex moves over four sections, Path, Blessings, Sentinels and Dice, each a list of lines
 * of zoomables. Update turns each direction into VerifyElement, which picks the section's list and
 * its down and up neighbours, then calls VerifyNextElement to move within the section or, at an
 * edge, hand off to TrySwitchCurrentState. That method and TrySwitchToNextState recurse to skip
 * empty sections, falling back to the previous element or closing the screen. Selecting a sentinel
 * or die opens a preview input that blocks Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class RunstatsJoystickInput : MonoBehaviour
    {
        /// <summary>
        /// None is the entry point before any section is focused and the state after each Reset;
        /// NoneUp and Exit are targets that close the screen instead of focusing anything.
        /// </summary>
        private enum State
        {
            None, NoneUp, Path, Blessings, Sentinels, Dice, Exit
        }

        private ZoomableInstance buttonZoomableInstance;

        private CanvasRunStats canvasRunstats;

        /// <summary>
        /// Called once by Disable each time the screen closes, so Initialize must have set it
        /// first.
        /// </summary>
        private System.Action onFinished;

        private State currentState = State.None;

        /// <summary>
        /// Indices into the current section's lines and into that line's elements; they only make
        /// sense together with currentState.
        /// </summary>
        private int lineIndex;
        private int elementIndex;

        public void Initialize(CanvasRunStats canvasRunstats, System.Action onFinished)
        {
            this.canvasRunstats = canvasRunstats;
            this.onFinished = onFinished;

            Reset();

            this.canvasRunstats.PreviousButtonGlyph.Fade(true, null, -1f);
            this.canvasRunstats.NextButtonGlyph.Fade(true, null, -1f);

            enabled = true;
        }

        private void Reset()
        {
            lineIndex = 0;
            elementIndex = 0;

            currentState = State.None;

            InvokeAlternatives.InvokeAfterFrame(this, () => VerifyElement(Vector2.down));
        }

        /// <summary>
        /// Sets the cursor without changing currentState or hover; callers must pass indices valid
        /// for the current section.
        /// </summary>
        public void SetSelectedElementIndex(int lineIndex, int elementIndex)
        {
            this.lineIndex = lineIndex;
            this.elementIndex = elementIndex;
        }

        private void Update()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsPaused)
                return;

            // While a companion or dice preview input is active it owns the joystick, so this
            // screen ignores input.
            if(ReferenceSingleton<InputManager>.Instance.IsEnabledRunstatsCompanionPreviewJoystickInput() || ReferenceSingleton<InputManager>.Instance.IsEnabledRunstatsDicePreviewJoystickInput())
                return;

            Vector2 axisDirection = Vector2.zero;

            // One action per frame: the first match wins, in the order left, right, up, down,
            // select, play, right shoulder, left shoulder, cancel.
            if (ReferenceSingleton<InputManager>.Instance.GetHorizontalAxisLeft())
            {
                axisDirection.x = -1;
                VerifyElement(axisDirection);
                return;
            }
            else if (ReferenceSingleton<InputManager>.Instance.GetHorizontalAxisRight())
            {
                axisDirection.x = 1;
                VerifyElement(axisDirection);
                return;
            }
            else if (ReferenceSingleton<InputManager>.Instance.GetVerticalAxisUp())
            {
                axisDirection.y = 1;
                VerifyElement(axisDirection);
                return;
            }
            else if (ReferenceSingleton<InputManager>.Instance.GetVerticalAxisDown())
            {
                axisDirection.y = -1;
                VerifyElement(axisDirection);
                return;
            }
            else if (ReferenceSingleton<InputManager>.Instance.GetSelectButtonUp())
            {
                SelectElement();
                return;
            }
            else if (ReferenceSingleton<InputManager>.Instance.GetPlayButtonUp())
            {
                if (ReferenceSingleton<InputManager>.Instance.IsEnabledRunstatsCompanionPreviewJoystickInput() || ReferenceSingleton<InputManager>.Instance.IsEnabledRunstatsDicePreviewJoystickInput())
                    return;

                // Play closes the screen just as cancel does.
                Disable();
                return;
            }
            else if (ReferenceSingleton<InputManager>.Instance.GetRightShoulderButtonUp())
            {
                NextRun();
                return;
            }
            else if (ReferenceSingleton<InputManager>.Instance.GetLeftShoulderButtonUp())
            {
                PreviousRun();
                return;
            }
            else if (ReferenceSingleton<InputManager>.Instance.GetCancelButtonUp())
            {
                Disable();
                return;
            }
        }

        public void Disable()
        {
            // Open previews are shut first, then the focused element is unhovered while the cursor
            // still points at it; onFinished runs last, after the component is disabled.
            if(ReferenceSingleton<InputManager>.Instance.IsEnabledRunstatsCompanionPreviewJoystickInput())
            {
                ReferenceSingleton<InputManager>.Instance.DisableRunstatsCompanionPreviewJoystickInput();
            }
            if (ReferenceSingleton<InputManager>.Instance.IsEnabledRunstatsDicePreviewJoystickInput())
            {
                ReferenceSingleton<InputManager>.Instance.DisableRunstatsDicePreviewJoystickInput();
            }

            ExitElement();
            canvasRunstats.PreviousButtonGlyph.Fade(false, null, -1f);
            canvasRunstats.NextButtonGlyph.Fade(false, null, -1f);
            enabled = false;
            onFinished();
        }

        private void NextRun()
        {
            // Does nothing while the canvas reports the button disabled. Unhover and Reset run
            // before the click, so the old element is cleared while the indices still match the
            // old run's lists.
            if (canvasRunstats.IsEnabledNextButton)
            {
                ExitElement();
                Reset();
                canvasRunstats.NextButton.GetComponent<Button>().onClick.Invoke();
                return;
            }
        }
        private void PreviousRun()
        {
            if (canvasRunstats.IsEnabledPreviousButton)
            {
                ExitElement();
                Reset();
                canvasRunstats.PreviousButton.GetComponent<Button>().onClick.Invoke();
                return;
            }
        }

        private void SelectElement()
        {
            // Only sentinels and dice open a preview, and Path and Blessings ignore select; the
            // item's OnClick runs before the preview input starts on the matching preview canvas.
            switch (currentState)
            {
                case State.Sentinels:
                    canvasRunstats.SentinelItems[lineIndex][elementIndex].GetComponent<SentinelItem>().OnClick();
                    ReferenceSingleton<InputManager>.Instance.InitializeRunstatsCompanionPreviewJoystickInput(canvasRunstats.RunStatsCompanionPreviewCanvas, false);
                    break;
                case State.Dice:
                    canvasRunstats.CurrentDiceItems[lineIndex][elementIndex].GetComponent<DiceItem>().OnClick();
                    ReferenceSingleton<InputManager>.Instance.InitializeRunstatsDicePreviewJoystickInput(canvasRunstats.RunStatsDicePreviewCanvas, false);
                    break;
            }
        }

        private void ExitElement()
        {
            // The Count check covers only an empty section; for a non-empty one, lineIndex and
            // elementIndex are expected to be in range.
            switch (currentState)
            {
                case State.Path:
                    if (canvasRunstats.PathsZoomables.Count > 0)
                        canvasRunstats.PathsZoomables[lineIndex][elementIndex].OnMouseExit();
                    break;
                case State.Blessings:
                    if (canvasRunstats.BlessingsZoomables.Count > 0)
                        canvasRunstats.BlessingsZoomables[lineIndex][elementIndex].OnMouseExit();
                    break;
                case State.Sentinels:
                    if (canvasRunstats.SentinelItems.Count > 0)
                        canvasRunstats.SentinelItems[lineIndex][elementIndex].OnMouseExit();
                    break;
                case State.Dice:
                    if (canvasRunstats.CurrentDiceItems.Count > 0)
                        canvasRunstats.CurrentDiceItems[lineIndex][elementIndex].OnMouseExit();
                    break;
            }
        }

        private void VerifyElement(Vector2 axisDirection)
        {
            switch (currentState)
            {
                case State.None:
                    VerifyNextElement(axisDirection, null, currentState, State.Path, State.Exit);
                    break;
                case State.Path:
                    VerifyNextElement(axisDirection, canvasRunstats.PathsZoomables, currentState, State.Blessings, State.Exit);
                    break;
                case State.Blessings:
                    VerifyNextElement(axisDirection, canvasRunstats.BlessingsZoomables, currentState, State.Sentinels, State.Path);
                    break;
                case State.Sentinels:
                    VerifyNextElement(axisDirection, canvasRunstats.SentinelItems, currentState, State.Dice, State.Blessings);
                    break;
                case State.Dice:
                    VerifyNextElement(axisDirection, canvasRunstats.CurrentDiceItems, currentState, State.Dice, State.Sentinels);
                    break;
                case State.NoneUp:
                    break;
            }
        }
        private void VerifyNextElement(Vector2 axisDirection, List<List<ZoomableInstance>> listZoomableInstances, State elementState, State downState, State upState)
        {
            // Stays null for None or an empty section; that null later makes
            // SelectTheNearestElement take element 0 and makes the None case close the screen.
            ZoomableInstance currentZoomableInstance = null;
            if (listZoomableInstances != null && listZoomableInstances.Count > 0)
                currentZoomableInstance = listZoomableInstances[lineIndex][elementIndex];

            if (currentZoomableInstance)
                ExitElement();

            int lastIndex = elementIndex;
            int lastLineIndex = lineIndex;

            // Left and right clamp within the line and keep the state; for example, elementIndex 2
            // on a three-element line stays 2 on right and becomes 1 on left.
            if (axisDirection.x > 0)
            {
                elementIndex += 1;
                if (elementIndex >= listZoomableInstances[lineIndex].Count)
                    elementIndex = listZoomableInstances[lineIndex].Count - 1;
            }
            else if (axisDirection.x < 0)
            {
                elementIndex -= 1;
                if (elementIndex < 0)
                    elementIndex = 0;
            }
            else if (axisDirection.y > 0)
            {
                // Up and down move one line and pick the element in the new line nearest in world
                // space to the old one; stepping past either end clamps lineIndex and sets
                // currentState to the up or down neighbour instead.
                lineIndex -= 1;
                if (lineIndex < 0)
                {
                    lineIndex = 0;
                    currentState = upState;
                }
                else
                {
                    elementIndex = FindNearestElementIndex(listZoomableInstances[lineIndex].ToArray(), currentZoomableInstance);
                }
            }
            else if (axisDirection.y < 0)
            {
                lineIndex += 1;
                if (listZoomableInstances == null || lineIndex >= listZoomableInstances.Count)
                {
                    // None has no list, so lineIndex returns to 0 before the down neighbour is
                    // entered, which is Path on the first move after Reset.
                    if (listZoomableInstances == null)
                        lineIndex = 0;
                    else
                        lineIndex = listZoomableInstances.Count - 1;

                    currentState = downState;
                }
                else
                {
                    elementIndex = FindNearestElementIndex(listZoomableInstances[lineIndex].ToArray(), currentZoomableInstance);
                }
            }

            // Still in the same section, so only the new position is hovered.
            if (currentState == elementState)
            {
                listZoomableInstances[lineIndex][elementIndex].OnMouseOver();
                return;
            }

            // On a failed switch the previous state and indices are restored and hovered again, or
            // the screen closes if there is nothing to restore. For example, down on the last
            // Sentinels line with no dice cascades through Dice to None, which returns false, so
            // the cursor stays on the sentinel.
            if (!TrySwitchCurrentState(currentState, axisDirection, currentZoomableInstance, downState, upState))
            {
                currentState = elementState;
                lineIndex = lastLineIndex;
                elementIndex = lastIndex;

                if (listZoomableInstances != null && listZoomableInstances.Count > 0)
                    listZoomableInstances[lineIndex][elementIndex].OnMouseOver();
                else if (enabled)
                    Disable();
            }
        }
        /// <summary>
        /// Ties keep the lower index, and an empty array gives 0. Example: with the old element at
        /// x 2 and the line at x 0, 1.5 and 3, the distances are 2, 0.5 and 1, so the result is
        /// index 1.
        /// </summary>
        private int FindNearestElementIndex(ZoomableInstance[] zommables, ZoomableInstance currentZoomableInstance)
        {
            int nearestIndex = 0;
            float nearestDistance = float.MaxValue;

            for (int i = 0; i < zommables.Length; i++)
            {
                float distance = Vector3.Distance(currentZoomableInstance.transform.position, zommables[i].transform.position);
                if (distance < nearestDistance)
                {
                    nearestIndex = i;
                    nearestDistance = distance;
                }
            }
            return nearestIndex;
        }

        private bool TrySwitchCurrentState(State nextState, Vector2 axisDirection, ZoomableInstance lastZoomable, State downState, State upState)
        {
            // Returns true once the cursor has landed in nextState or the screen has closed; None
            // and unknown states return false, so the caller restores its previous position.
            switch (nextState)
            {
                case State.Exit:
                    Disable();
                    return true;
                case State.NoneUp:
                    // GetUpState may already have closed the screen for this move.
                    if (enabled)
                        Disable();
                    return true;
                case State.None:
                    // None is reached when a downward cascade runs past Dice: the element the move
                    // started from is hovered again, or the screen closes when there was none, as
                    // happens when every section is empty on the first move.
                    if(lastZoomable)
                        lastZoomable.OnMouseOver();
                    else
                        Disable();
                    return false;
                case State.Path:
                    return TrySwitchToNextState(canvasRunstats.PathsZoomables, nextState, axisDirection, lastZoomable, downState, upState);
                case State.Blessings:
                    return TrySwitchToNextState(canvasRunstats.BlessingsZoomables, nextState, axisDirection, lastZoomable, downState, upState);
                case State.Sentinels:
                    return TrySwitchToNextState(canvasRunstats.SentinelItems, nextState, axisDirection, lastZoomable, downState, upState);
                case State.Dice:
                    return TrySwitchToNextState(canvasRunstats.CurrentDiceItems, nextState, axisDirection, lastZoomable, downState, upState);
            }
            return false;
        }

        private bool TrySwitchToNextState(List<List<ZoomableInstance>> zoomables, State nextState, Vector2 axisDirection, ZoomableInstance lastZoomable, State downState, State upState)
        {
            if (axisDirection.y < 0)
            {
                if (zoomables.Count > 0)
                {
                    lineIndex = 0;
                    SelectTheNearestElement(zoomables[lineIndex].ToArray(), lastZoomable);
                    currentState = nextState;
                    return true;
                }
                else
                {
                    nextState = downState;
                    return TrySwitchCurrentState(nextState, axisDirection, lastZoomable, GetDownState(nextState), GetUpState(nextState));
                }
            }
            else if (axisDirection.y > 0)
            {
                // The last line must also have elements, because the cursor lands on it.
                if (zoomables.Count > 0 && zoomables[zoomables.Count - 1].Count > 0)
                {
                    lineIndex = zoomables.Count - 1;
                    SelectTheNearestElement(zoomables[lineIndex].ToArray(), lastZoomable);
                    currentState = nextState;
                    return true;
                }
                else
                {
                    nextState = upState;
                    return TrySwitchCurrentState(nextState, axisDirection, lastZoomable, GetDownState(nextState), GetUpState(nextState));
                }
            }
            return false;
        }

        /// <summary>
        /// Neighbour below each section, used while cascading; below Dice, and for any other state,
        /// the result is None, which ends the cascade.
        /// </summary>
        private State GetDownState(State currentState)
        {
            switch (currentState)
            {
                case State.Path:
                    return State.Blessings;
                case State.Blessings:
                    return State.Sentinels;
                case State.Sentinels:
                    return State.Dice;
                case State.Dice:
                    return State.None;
                case State.None:
                default:
                    return State.None;
            }
        }

        /// <summary>
        /// Neighbour above each section; Path leads to NoneUp, which closes the screen. When called
        /// with NoneUp itself, it closes the screen while building the arguments for the next
        /// TrySwitchCurrentState call.
        /// </summary>
        private State GetUpState(State currentState)
        {
            switch (currentState)
            {
                case State.NoneUp:
                    Disable();
                    return State.None;
                case State.Path:
                    return State.NoneUp;
                case State.Blessings:
                    return State.Path;
                case State.Sentinels:
                    return State.Blessings;
                case State.Dice:
                    return State.Sentinels;
                case State.None:
                default:
                    return State.None;
            }
        }

        /// <summary>
        /// Hovers the element nearest currentZoomableInstance and stores its index in elementIndex;
        /// without a reference it hovers element 0 and leaves elementIndex unchanged. The array
        /// must not be empty.
        /// </summary>
        private void SelectTheNearestElement(ZoomableInstance[] zommables, ZoomableInstance currentZoomableInstance)
        {
            if(currentZoomableInstance == null)
            {
                zommables[0].OnMouseOver();
                return;
            }

            float nearestDistance = float.MaxValue;
            ZoomableInstance nearestZoomableInstance = zommables[0];

            for (int i = 0; i < zommables.Length; i++)
            {
                float distance = Vector3.Distance(currentZoomableInstance.transform.position, zommables[i].transform.position);
                if (distance < nearestDistance)
                {
                    elementIndex = i;
                    nearestDistance = distance;
                    nearestZoomableInstance = zommables[i];
                }
            }

            nearestZoomableInstance.OnMouseOver();
        }
    }
}
