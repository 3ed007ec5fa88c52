/*
 * Fades the upper HUD joystick or keyboard glyph in or out when the toggle event fires.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    public class UpperHUDJoystickKeyboardGlyph : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup = null;

        #region Events

        public void OnToggleUpperHUDJoystickGlyph(bool value)
        {
            fadeCanvasGroup.Fade(value);
        }

        #endregion
    }
}
