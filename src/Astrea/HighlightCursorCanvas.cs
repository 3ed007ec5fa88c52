/*
 * Keeps one frame on a screen canvas over the item last moved to by gamepad or keyboard.
 * MoveToNextZoomableInstance first clears whatever the previous item left behind: a pending
 * delayed frame or a custom frame object. It then picks, in this order, no frame, the item's own
 * object, a delayed frame or an immediate one. ShowHighlight places and sizes the frame and fades
 * it in. FadeHighlight only acts for the item that holds the frame. Every fade goes through one
 * tween, so a new fade always replaces the one running.
 */
using System.Collections;
using DG.Tweening;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The frame that marks the item selected with the gamepad or keyboard. It moves onto each
    /// newly hovered item, sized to it, and fades out when that item is left. Each item can ask for
    /// no frame, a frame of its own (a custom highlight object), a custom size, an offset or a
    /// delay before the frame appears.
    /// </summary>
    public class HighlightCursorCanvas : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Canvas canvas;
        [SerializeField] private RectTransform highlightRectTransform;
        [SerializeField] private CanvasGroup highlightCanvasGroup;

        [Header("Cameras")]
        [SerializeField] private CameraReference mainCameraReference;
        [SerializeField] private CameraReference diceTossingCameraReference;
        [SerializeField] private CameraReference dicePreviewCameraReference;

        [Header("Animation")]
        [SerializeField] private float fadeDuration = 0.15f;

        /// <summary>
        /// The item that holds the frame. FadeHighlight compares against it and clears it to null.
        /// </summary>
        private ZoomableInstance currentZoomableInstance;
        /// <summary>
        /// The item's own frame object that is active now. It is deactivated on the next move or
        /// fade.
        /// </summary>
        private GameObject currentCustomHighlightGameObject;
        /// <summary>
        /// The pending delayed ShowHighlight, or null when none is waiting.
        /// </summary>
        private Coroutine delayHighlightCoroutine;
        private Tween fadeTween;

        public void MoveToNextZoomableInstance(ZoomableInstance zoomableInstance)
        {
            // Cleared first so a delay or custom object started for the previous item cannot
            // appear over the new one.
            StopDelayHighlight();
            HideCustomHighlightGameObject();

            // Set even when no frame will be drawn, so that only this item's FadeHighlight can
            // clear the state later.
            currentZoomableInstance = zoomableInstance;

            if (zoomableInstance.IgnoreHighlight)
            {
                Fade(false);
                return;
            }

            if (zoomableInstance.EnableCustomHighlightGameObject)
            {
                Fade(false);
                // The item's object replaces the shared frame, which fades out.
                currentCustomHighlightGameObject = zoomableInstance.CustomHighlightGameObject;
                currentCustomHighlightGameObject.SetActive(true);
                return;
            }

            if (zoomableInstance.EnableDelayHighlight)
            {
                // The frame stays hidden during the wait. DelayHighlightRoutine shows it after
                // DelayHighlight seconds of real time.
                Fade(false);
                delayHighlightCoroutine = StartCoroutine(DelayHighlightRoutine(zoomableInstance));
                return;
            }

            ShowHighlight(zoomableInstance);
        }

        /// <summary>
        /// Only the item the frame is on can take it away, so leaving an old item after a new one
        /// was hovered keeps the frame.
        /// </summary>
        public void FadeHighlight(ZoomableInstance zoomableInstance)
        {
            if (zoomableInstance != currentZoomableInstance) return;

            StopDelayHighlight();
            HideCustomHighlightGameObject();
            Fade(false);

            currentZoomableInstance = null;
        }

        private IEnumerator DelayHighlightRoutine(ZoomableInstance zoomableInstance)
        {
            yield return new WaitForSecondsRealtime(zoomableInstance.DelayHighlight);

            // The handle is cleared before showing, so a later StopDelayHighlight does not try to
            // stop a finished coroutine.
            delayHighlightCoroutine = null;
            ShowHighlight(zoomableInstance);
        }

        private void ShowHighlight(ZoomableInstance zoomableInstance)
        {
            Camera zoomableCamera = GetCamera(zoomableInstance.CameraEnum);
            Vector3 worldPosition = zoomableInstance.transform.position + zoomableInstance.OffsetHighlightPosition;
            // Without a camera, the world position is used directly as the screen point.
            Vector2 screenPoint = zoomableCamera ? (Vector2)zoomableCamera.WorldToScreenPoint(worldPosition) : (Vector2)worldPosition;

            RectTransform canvasRectTransform = canvas.GetComponent<RectTransform>();
            Vector2 localPoint;
            // The point is converted into the canvas's local space through canvas.worldCamera.
            // When it cannot be mapped, the frame stays where it was.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, screenPoint, canvas.worldCamera, out localPoint))
            {
                highlightRectTransform.localPosition = localPoint;
            }

            if (zoomableInstance.EnableCustomHighlightSize)
            {
                highlightRectTransform.sizeDelta = zoomableInstance.CustomHighlightSize;
            }
            else
            {
                // Otherwise the frame takes the item's RectTransform size. An item without one
                // leaves the size set for the previous item.
                RectTransform zoomableRectTransform = zoomableInstance.GetComponent<RectTransform>();
                if (zoomableRectTransform)
                {
                    highlightRectTransform.sizeDelta = zoomableRectTransform.sizeDelta;
                }
            }

            Fade(true);
        }

        private Camera GetCamera(CameraEnum cameraEnum)
        {
            // CameraEnum values other than the two dice cameras use the main camera.
            switch (cameraEnum)
            {
                case CameraEnum.DiceTossing:
                    return diceTossingCameraReference.value;
                case CameraEnum.DicePreview:
                    return dicePreviewCameraReference.value;
                default:
                    return mainCameraReference.value;
            }
        }

        private void Fade(bool fadeIn)
        {
            // The running fade is killed so a fade in and a fade out never pull on the same alpha
            // together.
            if (fadeTween != null)
            {
                fadeTween.Kill();
            }

            // Real time, so the frame also follows the selection in the paused menus.
            fadeTween = DOTween.To(() => highlightCanvasGroup.alpha, alpha => highlightCanvasGroup.alpha = alpha, fadeIn ? 1f : 0f, fadeDuration).SetUpdate(true);
        }

        private void StopDelayHighlight()
        {
            if (delayHighlightCoroutine != null)
            {
                StopCoroutine(delayHighlightCoroutine);
                delayHighlightCoroutine = null;
            }
        }

        private void HideCustomHighlightGameObject()
        {
            if (currentCustomHighlightGameObject)
            {
                currentCustomHighlightGameObject.SetActive(false);
                currentCustomHighlightGameObject = null;
            }
        }
    }
}
