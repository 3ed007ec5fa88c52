/*
 * Lets Escape press the credits back button, but only while the credits are open and no joystick
 * is in use. OnInitializeCredits and OnCreditsBackButtonPressed set and clear the flag that
 * OnEscapePress checks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class BackButtonWithToggleBasedOnInputCredits : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Button backButton;

        private bool isOnCredits = false;

        //NOTE: Escape to leave credits
        public void OnEscapePress()
        {
            if (isOnCredits == false)
            {
                return;
            }

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed == true)
            {
                return;
            }

            // The click is queued through InvokeAfterFrame, so the back button's listeners run on
            // a later frame than the Escape handling.
            InvokeAlternatives.InvokeAfterFrame(this, () => backButton.onClick.Invoke());
        }

        public void OnInitializeCredits()
        {
            isOnCredits = true;
        }

        public void OnCreditsBackButtonPressed()
        {
            isOnCredits = false;
        }
    }
}
