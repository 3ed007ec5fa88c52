/*
 * Makes Escape click the back button only while the game stats screen is marked open (set and
 * cleared by the two button handlers) and no joystick is in use; the click runs one frame later.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea {
    public class BackButtonWithToggleBasedOnInputGameStats : MonoBehaviour {
        [Header("Components")]
        [SerializeField]
        private Button backButton;

        private bool isOnGameStats;

        public void OnEscapePress() {
            if (!isOnGameStats) {
                return;
            }

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) {
                return;
            }

            this.InvokeAfterFrame(
                () => backButton.onClick.Invoke()
            );
        }

        public void OnGameStatsButtonPressed() {
            isOnGameStats = true;
        }

        public void OnCloseGameStats() {
            isOnGameStats = false;
        }
    }
}
