/*
 * Forwards an escape press to the settings back button, but only while the settings panel is open,
 * neither the credits nor the erase panel is showing, and no joystick is in use. The On methods
 * are hooks that keep those three flags current.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class BackButtonWithToggleBasedOnInputSettings : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Button backButton;

        /// <summary>
        /// All flags start false, so escape does nothing until OnEnterSettingsButtonPressed has
        /// run.
        /// </summary>
        private bool isOnSettingsPanel;
        private bool isOnErasePanel;
        private bool isOnCreditsSettings;

        public void OnEscapePress()
        {
            if (!isOnSettingsPanel)
            {
                return;
            }

            if (isOnCreditsSettings)
            {
                return;
            }

            if (isOnErasePanel)
            {
                return;
            }

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                return;
            }

            // The click is deferred by a frame through InvokeAlternatives rather than invoked
            // inside the escape handler.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                backButton.onClick.Invoke();
            });
        }

        public void OnEnterSettingsButtonPressed()
        {
            isOnSettingsPanel = true;
        }

        public void OnExitSettingsButtonPressed()
        {
            isOnSettingsPanel = false;
        }

        public void OnInitializeCreditsSettings()
        {
            isOnCreditsSettings = true;
        }

        public void OnCreditsBackButtonPressedSettings()
        {
            isOnCreditsSettings = false;
        }

        public void OnErasePanelEnter()
        {
            isOnErasePanel = true;
        }

        public void OnErasePanelExit()
        {
            isOnErasePanel = false;
        }
    }
}
