using DG.Tweening;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;

namespace Astrea
{
    /// <summary>
    /// Shows or hides the glyph hints for joystick and keyboard on the dice pool panel.
    /// </summary>
    public class DicePoolPanelJoystickKeyboardGlyph : MonoBehaviour
    {
        #region FIELDS

        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;

        #endregion

        #region METHODS

        public void OnToggleDicePoolPanelJoystickKeyboardGlyph(bool value)
        {
            fadeCanvasGroup.Fade(value);
        }

        #endregion
    }
}
