/*
 * Lets Escape press the patch notes back button, but only while the patch notes are open and no
 * joystick is in use. OnEnterPatchNotes and OnExitPatchNotes set and clear the flag that
 * OnEscapePress checks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class BackButtonWithToggleBasedOnInputPatchNotes : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Button backButton;

        private bool isOnPatchNotes = false;

        //NOTE: Escape to leave patch notes
        public void OnEscapePress()
        {
            if (isOnPatchNotes == false)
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

        public void OnEnterPatchNotes()
        {
            isOnPatchNotes = true;
        }
        public void OnExitPatchNotes()
        {
            isOnPatchNotes = false;
        }
    }
}
