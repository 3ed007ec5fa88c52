/*
 * Runs the control-mapper window: it fades in and, one frame later, raises the open event and
 * gathers every ZoomableInstance under the content. When a joystick is in use, the first instance
 * is highlighted. Update then moves the highlight left or right with clamping, clicks the
 * highlighted button on Select, Space or Return, and clicks the first instance's button on Cancel.
 * Destroy raises the close event and fades out before calling the caller's callback.
 * LockInputTillUp makes Update ignore navigation until it unlocks.
 */
using System;
using System.Linq;
using GalreNia;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Astrea
{
    public class WindowControlMapperManager : MonoBehaviour
    {
        [Header("Content")]
        [SerializeField] private Transform contentTransform;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;

        [Header("Events")] 
        [SerializeField] private VoidEvent OnOpenWindowControlMapperManager;
        [SerializeField] private VoidEvent OnCloseWindowControlMapperManager;

        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        #region Variables

        private int currentZoomableIndex;
        private System.Collections.Generic.List<ZoomableInstance> zoomableInstanceList;
        #endregion

        private void Start()
        {
            // Collection and the open event are deferred a frame, so the content is already built
            // when it is read.
            fadeCanvasGroup.Fade(true);
            currentZoomableIndex = 0;
            
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
                OnOpenWindowControlMapperManager.Raise();
                // Includes inactive instances, so hidden entries also take part in index
                // navigation.
                zoomableInstanceList = contentTransform.GetComponentsInChildren<ZoomableInstance>(true).ToList();
                
                Debug.Log("Start WindowControlMapperManager");

                if (!inputManager.IsJoystickBeingUsed)
                {
                    return;
                }

                if (zoomableInstanceList.Count > 0)
                {
                    zoomableInstanceList[0].OnMouseOver();
                }
            });

            // Runs at once, before the deferred block, so nothing stays selected for the
            // EventSystem's own navigation.
            EventSystem.current.SetSelectedGameObject(null);
        }

        private bool isInputLocked;
        private void Update()
        {
            // Navigation is driven here only when a joystick is in use. Mouse users interact
            // through pointer events.
            if (!inputManager.IsJoystickBeingUsed)
            {
                return;
            }
            
            if (zoomableInstanceList == null)
            {
                return;
            }

            if (zoomableInstanceList.Count == 0)
            {
                return;
            }

            // While locked, this frame is consumed. The lock is released once no key is held, or
            // when InputManager reports any input.
            if (isInputLocked)
            {
                bool isInputChanged = Input.anyKey;
                if (!isInputChanged)
                {
                    isInputLocked = false;
                    return;
                }
                
                if (inputManager.GetAnyInput())
                {
                    isInputLocked = false;
                }
                return;
            }
            
            if (inputManager.GetHorizontalAxisLeft() || Input.GetKeyUp(KeyCode.LeftArrow))
            {
                zoomableInstanceList[currentZoomableIndex].OnMouseExit();
                currentZoomableIndex--;

                // Clamped at both ends, with no wrap. Example: with 3 entries at index 0, Left
                // keeps 0; at index 2, Right gives 3, which is clamped back to 2.
                if (currentZoomableIndex < 0)
                {
                    currentZoomableIndex = 0;
                }
                
                zoomableInstanceList[currentZoomableIndex].OnMouseOver();
            }
            else if (inputManager.GetHorizontalAxisRight() || Input.GetKeyUp(KeyCode.RightArrow))
            {
                zoomableInstanceList[currentZoomableIndex].OnMouseExit();
                currentZoomableIndex++;

                if (currentZoomableIndex >= zoomableInstanceList.Count)
                {
                    currentZoomableIndex = zoomableInstanceList.Count - 1;
                }
                
                zoomableInstanceList[currentZoomableIndex].OnMouseOver();
            }
            else if (inputManager.GetSelectButtonUp() || Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.Return))
            {
                SelectCurrentButton();
            }
            else if (inputManager.GetCancelButtonUp())
            {
                zoomableInstanceList[currentZoomableIndex].OnMouseExit();
                // Cancel clicks the first instance's button, whatever is highlighted. The index is
                // not reset.
                zoomableInstanceList[0].GetComponent<Button>().onClick.Invoke();
            }
        }

        private void SelectCurrentButton()
        {
            // The hover is cleared before the click, so the highlight does not persist into
            // whatever the click opens.
            zoomableInstanceList[currentZoomableIndex].OnMouseExit();
            zoomableInstanceList[currentZoomableIndex].GetComponent<Button>().onClick.Invoke();
        }

        public void Destroy(Action OnAfter)
        {
            OnCloseWindowControlMapperManager.Raise();
            
            // The callback runs only after the fade-out finishes.
            fadeCanvasGroup.Fade(false, () =>
            {
                OnAfter?.Invoke();
            });
            
            Debug.Log("Destroy WindowControlMapperManager");
        }

        public void LockInputTillUp()
        {
            // Cleared by Update once all keys are released or any input is read.
            isInputLocked = true;
        }
    }
}
