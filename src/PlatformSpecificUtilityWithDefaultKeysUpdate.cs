using NaughtyAttributes;
using Rewired;
using GalreNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Astrea;

/// <summary>
/// Adds arrow/WASD navigation and Space/Return select that act only for actions with no key bound
/// in the control mapper. A direction whose action has a binding never answers to the default keys.
/// </summary>
public class PlatformSpecificUtilityWithDefaultKeysUpdate : PlatformSpecificUtility
{
    #region MemberVariables

    [Header("ControlMapperManager")]
    // Custom control mapper manager. This has references from rewired ui, but we can now detect if
    // an action has any assigned key bindings across all categories, controllers and players.
    [SerializeField] protected ControlMapperManager controlMapperManager;

    // First input is a bit higher than second to prevent initial spam for menus. Avoided slow delay between inputs since
    // it prevents smooth movement on down presses for the menu actions.
    protected const float CONFIRM_FIRST_INPUT_DELAY = 0.3f;
    /// <summary>
    /// Holding a key moves once on press, again after 0.3 s, then repeats. At 60 fps the 0.035 s
    /// repeat is reached on the third frame (3 × 0.0167 ≈ 0.05 s), so it moves about every 0.05 s.
    /// </summary>
    protected const float CONFIRM_INPUT_DELAY = 0.035f;

    protected float inputDelayTime = 0;
    protected bool isConfirmedInputDelay = false;
    protected bool enabledInputDelay = false;

    // Stop movement/press if button is released.
    protected bool enabledFirstInputDelay = false;
    protected float firstInputDelayTime = 0;
    protected bool isConfirmedFirstInputDelay = false;

    // Wait next frame to ensure smooth movement and prevent last inputs on some buttons.
    protected bool waitNextFrame = false;

    #endregion

    #region Methods

    /// <summary>
    /// Adds Time.unscaledDeltaTime, so it has to run once per frame, and the timers keep running
    /// while timeScale is 0.
    /// </summary>
    protected void UpdateDefaultKeysInput()
    {
        // With custom structure, we should have full control over the keys and how they are added, rather than
        // relying on eventsystems and rewired implementations.
        if (enabledFirstInputDelay)
        {
            firstInputDelayTime += Time.unscaledDeltaTime;
            // Held at the threshold so the flag stays true while waiting for the key, and the time
            // stops growing.
            isConfirmedFirstInputDelay = firstInputDelayTime >= CONFIRM_FIRST_INPUT_DELAY;

            if (isConfirmedFirstInputDelay)
            {
                firstInputDelayTime = CONFIRM_FIRST_INPUT_DELAY;
            }
        }
        else if (enabledInputDelay)
        {
            inputDelayTime += Time.unscaledDeltaTime;
            isConfirmedInputDelay = inputDelayTime >= CONFIRM_INPUT_DELAY;

            if (isConfirmedInputDelay)
            {
                inputDelayTime = CONFIRM_INPUT_DELAY;
            }
        }

        // Releasing any unbound default key clears both delays, so the next press moves at once
        // and waits the full 0.3 s again.
        if (HasReleasedAnyDefaultKey())
        {
            ResetInputDelay();
        }

        if (waitNextFrame)
        {
            // Set by the previous frame's checks, so it is cleared here; the deferred clear below
            // needs ReferenceSingleton<CoroutineHandler>.Instance to be set.
            waitNextFrame = false;
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
                waitNextFrame = false;
            });
        }
    }

    /// <summary>
    /// Fires on key release, unlike the directions, which read the held state.
    /// </summary>
    public bool HasDefaultKeyboardSelect()
    {
        // Spacebar to confirm inside eventsystem with disabled submit action.
        return !controlMapperManager.HasAnyKeyAssignedOnSelectAction && (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.Return));
    }

    public bool HasDefaultKeyboardUp()
    {
        bool input = Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W);
        return VerifyVerticalOrHorizontalInputKey(controlMapperManager.HasAnyKeyAssignedOnUpAction, input);
    }

    public bool HasDefaultKeyboardDown()
    {
        bool input = Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S);
        return VerifyVerticalOrHorizontalInputKey(controlMapperManager.HasAnyKeyAssignedOnDownAction, input);
    }

    public bool HasDefaultKeyboardRight()
    {
        bool input = Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D);
        return VerifyVerticalOrHorizontalInputKey(controlMapperManager.HasAnyKeyAssignedOnRightAction, input);
    }

    public bool HasDefaultKeyboardLeft()
    {
        bool input = Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A);
        return VerifyVerticalOrHorizontalInputKey(controlMapperManager.HasAnyKeyAssignedOnLeftAction, input);
    }

    public bool HasReleasedAnyDefaultKey()
    {
        return (!controlMapperManager.HasAnyKeyAssignedOnUpAction &&
            (Input.GetKeyUp(KeyCode.W) || Input.GetKeyUp(KeyCode.UpArrow)))
            ||
            (!controlMapperManager.HasAnyKeyAssignedOnDownAction &&
            (Input.GetKeyUp(KeyCode.S) || Input.GetKeyUp(KeyCode.DownArrow)))
            ||
            (!controlMapperManager.HasAnyKeyAssignedOnLeftAction &&
            (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.LeftArrow)))
            ||
            (!controlMapperManager.HasAnyKeyAssignedOnRightAction &&
            (Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.RightArrow)));
    }

    protected void ResetInputDelay()
    {
        enabledInputDelay = false;
        enabledFirstInputDelay = false;
        inputDelayTime = 0;
        firstInputDelayTime = 0;
    }

    protected bool VerifyVerticalOrHorizontalInputKey(bool hasAnyKeyAssigned, bool input)
    {
        // Active inputs on this action can't be using default keys since it's used in this action.
        if (hasAnyKeyAssigned)
        {
            return false;
        }
        // If we are just waiting for the confirmed input, after a key is released and pressed again in the same frame.
        // We want to overwrite the confirmation check so it doesn't have to be pressed twice.
        else if (waitNextFrame && input)
        {
            return true;
        }
        else if (enabledFirstInputDelay)
        {
            if (isConfirmedFirstInputDelay && input)
            {
                // The wait before the first repeat is over, so it switches to the short repeat
                // delay. inputDelayTime is always 0 here, because only a reset or startup leads
                // back to the idle branch.
                firstInputDelayTime = 0;
                enabledFirstInputDelay = false;
                enabledInputDelay = true;
                waitNextFrame = true;
                return true;
            }
            return false;
        }
        else if (enabledInputDelay)
        {
            if (isConfirmedInputDelay && input)
            {
                inputDelayTime = 0;
                return true;
            }
            return false;
        }
        else if (input)
        {
            // The first press from idle moves at once and starts the 0.3 s wait.
            enabledFirstInputDelay = true;
            firstInputDelayTime = 0;
            waitNextFrame = true;
            return true;
        }
        return false;
    }

    #endregion
}
