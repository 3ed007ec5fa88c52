/*
 * Shows and hides a single-die preview overlay. Showing fades in, activates and fills the
 * DicePreview and switches on preview joystick input. Hiding fades out, returns the 3D die to the
 * pool, deactivates the preview and turns that input off. Escape does not hide directly: it raises
 * an event for listeners to handle.
 */
using DG.Tweening;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using FMODUnity;
using UnityEngine.Rendering;
using UnityEngine.Localization;
using FMOD.Studio;
using UnityEngine.Video;
using GalreNia.Events;
using NaughtyAttributes;

namespace Astrea
{
    public class DicePreviewCanvas : MonoBehaviour
    {
        #region FIELDS

        [Header("Components")]
        [SerializeField] private DicePreview dicePreview;

        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;

        [Header("Events")]
        [SerializeField] private VoidEvent OnHideDicePreviewEvent;

        #endregion

        #region METHODS

        public void OnShowDicePreview(Dice dice)
        {
            fadeCanvasGroup.Fade(true);
            dicePreview.gameObject.SetActive(true);

            // Populate spawns the 3D die one frame later, and only when no 3D die is currently
            // spawned for this preview.
            dicePreview.Populate(dice);

            ReferenceSingleton<InputManager>.Instance.InitializeDicePreviewJoystickInput(true, dicePreview);
        }

        public void OnHideDicePreview()
        {
            fadeCanvasGroup.Fade(false);
            // Storing the 3D die here clears the preview's spawn flag, so the next
            // OnShowDicePreview can spawn a new one.
            dicePreview.StoreDice3DSpawned();

            dicePreview.gameObject.SetActive(false);

            ReferenceSingleton<InputManager>.Instance.DisableDicePreviewJoystickInput(true);
        }

        /// <summary>
        /// Escape is ignored while a joystick is in use or the preview is inactive; otherwise it
        /// raises OnHideDicePreviewEvent instead of calling OnHideDicePreview.
        /// </summary>
        public void OnEscapePressListener()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                return;

            if (!dicePreview.gameObject.activeSelf)
                return;

            OnHideDicePreviewEvent.Raise();
        }

        #endregion
    }
}
