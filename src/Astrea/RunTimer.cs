/*
 * Shows the run's total time as hh:mm:ss every frame, and fades the timer panel in or out
 * according to the saved setting and events. The joystick glyph is moved up or down depending on
 * whether the timer is showing.
 */
using GalreNia.Events;
using TMPro;
using UnityEngine;

namespace Astrea
{
    public class RunTimer : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private TextMeshProUGUI runTimerTMP = null;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup = null;
        [SerializeField] private RectTransform rightUpperHUDJoystickKeyboardGlyph = null;

        [Header("References")]
        [SerializeField] private PlayerRunData playerRunData = null;
        [SerializeField] private SaveSystem saveSystem = null;

        #region Unity Functions

        private void Start()
        {
            // Shown at start only when the setting key exists and the stored value is true.
            if (saveSystem.HasRunTimerSettingSaveKey() && saveSystem.LoadRunTimerSetting())
            {
                EnableRunTimer();
            }
        }

        private void Update()
        {
            // Example: 3725 seconds gives 1 h 2 m 5 s, shown as "01:02:05".
            System.TimeSpan t = System.TimeSpan.FromSeconds(playerRunData.RunTotalTime);

            string runTotalTime = t.ToString("hh\\:mm\\:ss");

            runTimerTMP.text = "\t" + runTotalTime;
        }

        #endregion

        /// <summary>
        /// Fades in only after the tutorial has been played. The glyph sits at 365 when the timer
        /// shows and at 385 when it does not.
        /// </summary>
        private void EnableRunTimer()
        {
            if (saveSystem.PlayerAlreadyPlayedTutorial())
            {
                fadeCanvasGroup.Fade(true);

                if (rightUpperHUDJoystickKeyboardGlyph)
                {
                    rightUpperHUDJoystickKeyboardGlyph.SetAnchoredPositionY(365f);
                }
            }
            else if (rightUpperHUDJoystickKeyboardGlyph)
            {
                rightUpperHUDJoystickKeyboardGlyph.SetAnchoredPositionY(385f);
            }
        }

        #region Events

        /// <summary>
        /// Applies the same tutorial check as Start.
        /// </summary>
        public void OnShowRunTimer()
        {
            EnableRunTimer();
        }

        public void OnHideRunTimer()
        {
            fadeCanvasGroup.Fade(false);

            if (rightUpperHUDJoystickKeyboardGlyph)
            {
                rightUpperHUDJoystickKeyboardGlyph.SetAnchoredPositionY(385f);
            }
        }

        #endregion
    }
}
