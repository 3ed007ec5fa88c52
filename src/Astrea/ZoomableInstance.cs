/*
 * Scales a transform up while it is hovered and can show a pooled description panel after a delay.
 * Entering goes through OnMouseOver or OnMouseOverNoActionDescriptionPanel into a coroutine that
 * waits for the end of the frame, marks the instance hovered, zooms, may start the tooltip delay
 * and notifies the InputManager. Exiting cancels whatever is still pending, hides or skips the
 * tooltip, zooms back and fades the highlight. The mouseOver flag and the coroutine handles keep
 * enter and exit paired and stop the same work from starting twice.
 */
using Astrea;
using DG.Tweening;
using UnityEngine;
using FMODUnity;
using System.Collections;

using UnityEngine.Events;
using GalreNia.Extensions;
using GalreNia.Variables;
using GalreNia.Events; 
using NaughtyAttributes;
using UnityEngine.Serialization;

namespace Astrea
{
    public class ZoomableInstance : MonoBehaviour
    {
        /// <summary>
        /// While false, the NaughtyAttributes ShowIf fields below are hidden in the inspector and
        /// no tooltip is shown. It can also change at runtime through the setter.
        /// </summary>
        [Header("Components")]
        [SerializeField]
        protected bool enableActionDescriptionPanel;

        public void SetEnableActionDescriptionPanel(bool value) { enableActionDescriptionPanel = value; }

        public bool EnableActionDescriptionPanel
        {
            get { return enableActionDescriptionPanel; }
        }

        [SerializeField, ShowIf("enableActionDescriptionPanel")]
        private GameObject actionDescriptionPanelPrefab;

        [SerializeField, ShowIf("enableActionDescriptionPanel")]
        protected Transform actionDescriptionPanelPosition;

        /// <summary>
        /// Used both as the wait before the panel appears and as the fade duration when the panel
        /// is shown or hidden.
        /// </summary>
        [SerializeField, ShowIf("enableActionDescriptionPanel")]
        private FloatReference tooltipDelayReference;

        public FloatReference TooltipDelayReference
        {
            get { return tooltipDelayReference; }
        }

        /// <summary>
        /// When set, the default scale, the reset and the zoom all act on transformToZoom instead
        /// of this object's own transform.
        /// </summary>
        [SerializeField]
        private bool zoomAnotherTransform;

        [SerializeField, ShowIf("zoomAnotherTransform")]
        private Transform transformToZoom;

        [Header("Zoom Animation")]
        [SerializeField]
        private FloatReference zoomDurationReference;

        [SerializeField]
        private AnimationCurveReference zoomCurveReference;

        /// <summary>
        /// Multiplier on the default scale when zoomed in. For example, a default of (2,2,2) with a
        /// zoomScale of 1.5 gives a target of (3,3,3).
        /// </summary>
        [SerializeField]
        private float zoomScale;

        [Header("Unity Event")]
        [SerializeField]
        private bool enableOnMouseOverEvent;

        [SerializeField, ShowIf("enableOnMouseOverEvent")]
        private UnityEvent onMouseOverEvent;

        [SerializeField]
        private bool enableOnMouseExitEvent;

        [SerializeField, ShowIf("enableOnMouseExitEvent")]
        private UnityEvent onMouseExitEvent;

        [Header("Highlight")]
        [SerializeField]
        private Vector3 offsetHighlightPosition;
        public Vector3 OffsetHighlightPosition
        {
            get { return offsetHighlightPosition; }
        }

        [SerializeField]
        private bool ignoreHighlight;

        public bool IgnoreHighlight
        {
            get { return ignoreHighlight; }
        }

        [SerializeField]
        private bool ignoreChangeIconTinyObject;

        public bool IgnoreChangeIconTinyObject
        {
            get { return ignoreChangeIconTinyObject; }
        }

        [SerializeField]
        private bool useActionDescriptionDelay;

        public bool UseActionDescriptionDelay
        {
            get { return useActionDescriptionDelay; }
        }

        [SerializeField]
        private bool enableCustomHighlightSize;

        public bool EnableCustomHighlightSize
        {
            get { return enableCustomHighlightSize; }
        }

        [SerializeField, ShowIf("enableCustomHighlightSize")]
        private Vector2 customHighlightSize;

        public Vector2 CustomHighlightSize
        {
            get { return customHighlightSize; }
        }

        [SerializeField]
        private bool enableCustomHighlightGameObject;

        public bool EnableCustomHighlightGameObject
        {
            get { return enableCustomHighlightGameObject; }
        }

        [SerializeField, ShowIf("enableCustomHighlightGameObject")]
        private GameObject customHighlightGameObject;

        public GameObject CustomHighlightGameObject
        {
            get { return customHighlightGameObject; }
        }

        [SerializeField]
        private bool enableDelayHighlight;

        public bool EnableDelayHighlight
        {
            get { return enableDelayHighlight; }
        }

        public void SetEnableDelayHighlight(bool value) { enableDelayHighlight = value; }

        [SerializeField, ShowIf("enableDelayHighlight")]
        private float delayHighlight;

        public float DelayHighlight
        {
            get { return delayHighlight; }
        }

        [SerializeField]
        private bool enableCustomPixelsPerUnitMultiplier;

        public bool EnableCustomPixelsPerUnitMultiplier
        {
            get { return enableCustomPixelsPerUnitMultiplier; }
        }

        [SerializeField, ShowIf("enableCustomPixelsPerUnitMultiplier")]
        private float customPixelsPerUnitMultiplier = 1f;

        public float CustomPixelsPerUnitMultiplier
        {
            get { return customPixelsPerUnitMultiplier; }
        }

        [Header("Camera")]
        [SerializeField]
        protected CameraEnum cameraEnum;

        public CameraEnum CameraEnum
        {
            get { return cameraEnum; }
        }

        public void SetCameraEnum(CameraEnum value) { cameraEnum = value; }

        private Coroutine zoomingCoroutine;

        [ShowNonSerializedField]
        private Vector3 defaultScale;
        
        public void SetDefaultScale(float newScaleFactor)
        {
            // Sets a uniform scale, so SetDefaultScale(2) gives (2,2,2). The current scale does
            // not change until the next zoom or reset.
            defaultScale = Vector3.one * newScaleFactor;
        }

        /// <summary>
        /// True only between the delayed enter step and the matching exit; it guards both, so each
        /// runs once per hover.
        /// </summary>
        protected bool mouseOver;

        protected Coroutine tooltipDelayCoroutine;
        protected Coroutine onMouseOverFrameDelayCoroutine;
        private Coroutine actionDescriptionPanelFade;
        protected ActionDescriptionPanel actionDescriptionPanel;

        /// <summary>
        /// While true, both exit handlers return at once and leave the zoom and tooltip in place.
        /// </summary>
        protected bool lockMouseOver;

        protected virtual void Awake()
        {
            // Read from whichever transform will be scaled, so transformToZoom must be assigned
            // before Awake when zoomAnotherTransform is set.
            defaultScale = zoomAnotherTransform ? transformToZoom.localScale : transform.localScale;
        }

        protected virtual void OnEnable()
        {
            // Unity stops an object's coroutines when its GameObject is deactivated, so an
            // interrupted zoom can leave the transform part-scaled; the deferred reset restores
            // the default scale.
            InvokeAlternatives.InvokeAfterFrame(this, ResetToDefaultScale);
        }

        private void ResetToDefaultScale()
        {
            if (zoomAnotherTransform)
            {
                transformToZoom.localScale = defaultScale;
            }
            else
            {
                transform.localScale = defaultScale;
            }
        }

        public virtual void InitializeActionDescriptionPanel(){}

        protected void ResetScale()
        {
            if (tooltipDelayCoroutine != null)
                StopCoroutine(tooltipDelayCoroutine);
            ResetToDefaultScale();
        }

        public virtual void OnMouseOver()
        {
            // Unity sends OnMouseOver every frame while the pointer is over the collider. This
            // flag and the null-handle check keep that from starting the enter coroutine more than
            // once.
            if (!mouseOver)
            {
                // Unity's overloaded comparison makes this true for a destroyed object, so nothing
                // is started on it.
                if (!this)
                {
                    return;
                }

                if (onMouseOverFrameDelayCoroutine == null && gameObject.activeInHierarchy)
                {
                    onMouseOverFrameDelayCoroutine = StartCoroutine(OnMouseOverFrameDelay(true));
                }
            }
        }

        private IEnumerator OnMouseOverFrameDelay(bool showTooltip)
        {
            // Waiting until the end of the frame lets an exit that arrives first cancel the enter
            // before anything visible happens.
            yield return new WaitForEndOfFrame();

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                // Under joystick control, the enter step waits here until the InputManager reports
                // that joystick interaction is enabled.
                yield return new WaitUntil(() => ReferenceSingleton<InputManager>.Instance.IsJoystickInteractionEnabled);
            }

            mouseOver = true;
            Zoom(true);

            if (showTooltip)
            {
                ShowTooltip();
            }
            
            ReferenceSingleton<InputManager>.Instance.MoveToNextZoomableInstance(this);

            if (enableOnMouseOverEvent)
            {
                onMouseOverEvent.Invoke();
            }

            // Clearing the handle at the end allows the next enter once this one has finished.
            onMouseOverFrameDelayCoroutine = null;
        }

        public void ShowTooltip()
        {
            if (gameObject.activeInHierarchy && enableActionDescriptionPanel)
                tooltipDelayCoroutine = StartCoroutine(TooltipDelayCoroutine());
        }

        private IEnumerator TooltipDelayCoroutine()
        {
            yield return new WaitForSecondsRealtime(tooltipDelayReference.Value);

            // Checked again after the wait, because the setter may have disabled the panel in the
            // meantime.
            if (enableActionDescriptionPanel)
            {
                // A panel is taken from the pool by the prefab's name only when none is held, then
                // placed at actionDescriptionPanelPosition for the chosen camera.
                if (actionDescriptionPanel == null)
                {
                    var panel = ReferenceSingleton<PoolHandler>.Instance.GetObject(actionDescriptionPanelPrefab.name);
                    actionDescriptionPanel = panel.GetComponent<ActionDescriptionPanel>();
                    actionDescriptionPanel.SetPosition(cameraEnum, actionDescriptionPanelPosition.position);
                }

                if (GameScenesUtils.IsBattleScene())
                {
                    ReferenceSingleton<BattleHandler>.Instance.SetActionDescriptionActionInstance(null);
                }

                // The virtual hook runs before the fade, so a subclass can fill the panel; the
                // fade itself is deferred through InvokeAfterFrame.
                InitializeActionDescriptionPanel();
                InvokeAlternatives.InvokeAfterFrame(this, () =>
                {
                    actionDescriptionPanel.Fade(true, null, tooltipDelayReference.Value);
                });
            }

            tooltipDelayCoroutine = null;
        }

        public void OnMouseOverNoActionDescriptionPanel()
        {
            if (!mouseOver && onMouseOverFrameDelayCoroutine == null)
            {
                onMouseOverFrameDelayCoroutine = StartCoroutine(OnMouseOverFrameDelay(false));
            }
        }

        public virtual void OnMouseExit()
        {
            if (lockMouseOver)
                return;

            // An enter still waiting for the end of the frame is cancelled, so a quick pass over
            // the object leaves no zoom behind.
            if (onMouseOverFrameDelayCoroutine != null)
            {
                StopCoroutine(onMouseOverFrameDelayCoroutine);
                onMouseOverFrameDelayCoroutine = null;
            }
            
            if (mouseOver)
            {
                if (enableActionDescriptionPanel)
                {
                    // While the delay is still running, the panel has not been shown in this
                    // hover, so stopping the delay is enough; otherwise the shown panel is faded
                    // out.
                    if (tooltipDelayCoroutine != null)
                    {
                        StopCoroutine(tooltipDelayCoroutine);
                    }
                    else
                    {
                        HideTooltip();
                    }
                }

                Zoom(false);
                mouseOver = false;

                ReferenceSingleton<InputManager>.Instance.FadeHighlight(this); 

                if (enableOnMouseExitEvent)
                {
                    onMouseExitEvent.Invoke();
                }
            }
        }

        public void HideTooltip()
        {
            // Position overrides are reset first. The panel goes back to the pool, and the field
            // is cleared, only when the fade-out callback runs.
            if (actionDescriptionPanel != null)
            {
                actionDescriptionPanel.ActionDescriptionInstancePositioner.ResetOverridePositions();
                actionDescriptionPanel.Fade(false, () =>
                {
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(actionDescriptionPanel.gameObject);
                    actionDescriptionPanel = null;
                }, tooltipDelayReference.Value);
            }
        }

        public void OnMouseExitOnlyTooltip()
        {
            // Handles the tooltip the same way as OnMouseExit, but leaves the zoom, the mouseOver
            // flag, the highlight and the exit event untouched.
            if (lockMouseOver)
                return;

            if (mouseOver)
            {
                if (enableActionDescriptionPanel)
                {
                    if (tooltipDelayCoroutine != null)
                    {
                        StopCoroutine(tooltipDelayCoroutine);
                    }
                    else
                    {
                        HideTooltip();
                    }
                }
            }
        }

        protected void Zoom(bool zoomingIn)
        {
            if (zoomingCoroutine != null)
            {
                StopCoroutine(zoomingCoroutine);
            }

            // Starting from the current scale lets a zoom that reverses mid-tween continue
            // smoothly from where it is.
            Vector3 startingScale = zoomAnotherTransform ? transformToZoom.localScale : transform.localScale;
            Vector3 targetScale = defaultScale * zoomScale;

            if (!zoomingIn)
            {
                targetScale = defaultScale;
            }

            // The previous tween is stopped before this check, so on an inactive object a zoom
            // call only halts any scaling.
            if (!gameObject.activeInHierarchy)
                return;

            Transform transf = zoomAnotherTransform ? transformToZoom : transform;

            // The curve's value is the Lerp factor, and Vector3.Lerp clamps it to the range 0 to
            // 1, so curve values outside that range hold the start or target scale.
            zoomingCoroutine = StartCoroutine(CoroutineUtility.CurveRoutine(zoomDurationReference.Value, zoomCurveReference.Value,(t,v) =>
            {
                transf.localScale = Vector3.Lerp(startingScale, targetScale, v);
            }, true));
        }
    }
}
