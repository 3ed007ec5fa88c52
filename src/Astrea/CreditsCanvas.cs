/*
 * Runs a credits screen that scrolls a holder upward until it passes its own height plus an
 * offset. It is used both from the main menu and from the final cutscene. The main-menu path
 * resets the position and logo size, then starts scrolling after 0.5 s. The cutscene path first
 * tweens the logo and background, fades in the info group, then scrolls. Update reads input only
 * while isInitialized is true: holding the select input speeds up the scroll, and outside the
 * cutscene joystick cancel presses the back button.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using GalreNia.Events;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class CreditsCanvas : MonoBehaviour
    {
        [Header("Speed")]
        [SerializeField] private float speed = 25f;
        [SerializeField] private float multiplierSpeedWhenSelecting = 2f;

        [Header("Animation")]
        [SerializeField] private float scaleLogoAndBackgroundFadeTime = 5f;
        [SerializeField] private float creditsInfosFadeTime = 2f;
        [SerializeField] private float offsetHeight = 800f;
        [SerializeField] private Ease logoScaleEase;

        [Header("Logo")]
        [SerializeField] private Vector2 startLogoSize = new Vector2(2048, 1024);
        [SerializeField] private Vector2 finalLogoSize = new Vector2(614.4f, 307.2f);
        [SerializeField] private float finalLogoScale = 0.35f;

        [Header("Background")]
        [SerializeField] private Color startBackgrounColor = new Color(1, 1, 1, 1);
        [SerializeField] private Color finalBackgroundColor = new Color(1, 1, 1, 0.75f);

        [Header("References")]
        [SerializeField] private FadeCanvasGroup creditsCanvasfadeCanvasGroup;
        [SerializeField] private RectTransform creditsHolder;
        [SerializeField] private Image backgroundImage;
        [SerializeField] private RectTransform astreaLogoPivot;
        [SerializeField] private RectTransform astreaLogo;
        [SerializeField] private FadeCanvasGroup creditsCanvasInfosfadeCanvasGroup;
        [SerializeField] private ZoomableInstance backButton;
        [SerializeField] private Transform resetTransform;
        [SerializeField] private GameObject backButtonGameObject;

        [Header("Realtime")]
        [SerializeField] private bool isRealtime = false;

        [Header("Final Cutscene")]
        [SerializeField] private bool isFinalCutscene = false;
        
        [SerializeField] private VoidEvent OnCreditsScrollingEnded;

        /// <summary>
        /// Scroll speed factor: 1 normally and multiplierSpeedWhenSelecting while select is held.
        /// SetupMainMenuCredits resets it to 1.
        /// </summary>
        private float currentMultiplierSpeed = 1f;

        private bool isBackButtonSelected;
        /// <summary>
        /// Gates Update. It is set by both entry points and cleared when the credits close.
        /// </summary>
        private bool isInitialized = false;

        private Sequence creditsSequence;

        private void InitializeMainMenuCredits()
        {
            SetupMainMenuCredits();

            if (isRealtime)
            {
                InvokeAlternatives.InvokeRealtime(this, 0.5f, () => StartCreditsScroll());
            }
            else
            {
                InvokeAlternatives.Invoke(this, 0.5f, () => StartCreditsScroll());
            }
        }

        private void SetupMainMenuCredits()
        {
            creditsCanvasfadeCanvasGroup.Fade(true);
            // Only the y coordinate is reset, so the holder keeps its horizontal placement.
            creditsHolder.position = new Vector3(creditsHolder.position.x, resetTransform.position.y, creditsHolder.position.z);
            astreaLogoPivot.sizeDelta = finalLogoSize;
            astreaLogo.localScale = Vector3.one * finalLogoScale;

            SetCurrentMultiplierSpeed(1f);

            // The layout rebuild is deferred one frame, ahead of the 0.5 s scroll delay, so the
            // holder's size can be recomputed before CreditsRoutine reads it.
            InvokeAlternatives.InvokeAfterFrame(this, () => LayoutRebuilder.ForceRebuildLayoutImmediate(creditsHolder));
        }
        
        private void StartCreditsScroll()
        {
            StartCoroutine(CreditsRoutine());
        }

        private IEnumerator CreditsRoutine()
        {
            // The bound is fixed when the routine starts. For example, a holder 3000 tall with
            // offsetHeight 800 scrolls until localPosition.y reaches 3800.
            float creditsInfoHeight = creditsHolder.sizeDelta.y + offsetHeight;
            while (creditsHolder.localPosition.y < creditsInfoHeight)
            {
                // Yields before each step, so the first movement happens one frame after the start
                // and the bound is rechecked after every step.
                yield return null;
                
                if (isRealtime)
                {
                    // Realtime mode uses unscaled time, so scrolling continues while
                    // Time.timeScale is 0. For example, speed 25 with a multiplier of 2 moves 50
                    // units per second. SyncTransforms applies the moved transform to physics at
                    // once.
                    creditsHolder.transform.position += Vector3.up * (speed * currentMultiplierSpeed * Time.unscaledDeltaTime);
                    Physics.SyncTransforms();
                }
                else
                {
                    creditsHolder.transform.position += Vector3.up * (speed * currentMultiplierSpeed * Time.deltaTime);
                }
            }

            if (GameScenesUtils.IsMainMenu())
            {
                // In the main menu, reaching the end closes the credits the same way the back
                // button does.
                OnCreditsBackButtonPressed();
            }

            OnCreditsScrollingEnded.Raise();
        }

        public void InitializeFinalCutscene(Camera camera)
        {
            isInitialized = true;
            backButtonGameObject.SetActive(false);

            // The canvas is shown directly at full alpha rather than through the fade, and is
            // bound to the given camera.
            creditsCanvasfadeCanvasGroup.GetComponent<CanvasGroup>().alpha = 1f;
            Canvas canvas = creditsCanvasfadeCanvasGroup.GetComponent<Canvas>();
            canvas.enabled = true;
            canvas.worldCamera = camera;

            StartCreditsFinalCutscene();
        }
        
        private void StartCreditsFinalCutscene()
        {
            creditsSequence = DOTween.Sequence();
            creditsSequence.Append(astreaLogoPivot.DOSizeDelta(finalLogoSize, scaleLogoAndBackgroundFadeTime));
            // OnComplete runs after the whole sequence, which takes 5 s by default. The info group
            // then fades in over creditsInfosFadeTime, and only then does scrolling start.
            creditsSequence.OnComplete(() => creditsCanvasInfosfadeCanvasGroup.Fade(true, () => StartCreditsScroll(), creditsInfosFadeTime));
            // Join runs the colour tween in parallel with the size tween appended above.
            creditsSequence.Join(backgroundImage.DOColor(finalBackgroundColor, scaleLogoAndBackgroundFadeTime));
            creditsSequence.Play();
            astreaLogo.DOScale(Vector3.one * finalLogoScale, scaleLogoAndBackgroundFadeTime).SetEase(logoScaleEase); //NOTE: We don't use creditsSequence because we need to use ease
        }

        private void Update()
        {
            if (isInitialized == false)
            {
                return;
            }
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed == true)
            {
                UpdateJoystick();
            }
            else
            {
                UpdateMouse();
            }
        }
        
        private void SetCurrentMultiplierSpeed(float value)
        {
            currentMultiplierSpeed = value;
        }

        private void UpdateMouse()
        {
            if (Input.GetMouseButtonDown(0) == true)
            {
                SetCurrentMultiplierSpeed(multiplierSpeedWhenSelecting);
            }
            else if (Input.GetMouseButtonUp(0) == true)
            {
                SetCurrentMultiplierSpeed(1f);
            }
        }
        
        private void UpdateJoystick()
        {
            if (ReferenceSingleton<InputManager>.Instance.GetSelectButtonDown() == true)
            {
                SetCurrentMultiplierSpeed(multiplierSpeedWhenSelecting);
            }
            else if (ReferenceSingleton<InputManager>.Instance.GetSelectButtonUp() == true)
            {
                SetCurrentMultiplierSpeed(1f);
            }
            else if (isFinalCutscene == false && ReferenceSingleton<InputManager>.Instance.GetCancelButtonUp() == true)
            {
                backButton.GetComponent<Button>().onClick.Invoke();
            }
        }

        /// <summary>
        /// Kills only creditsSequence and the coroutines; the separate logo scale tween is left to
        /// finish.
        /// </summary>
        private void StopAll()
        {
            if (creditsSequence != null)
            {
                creditsSequence.Kill();
                creditsSequence = null;
            }
            StopAllCoroutines();
        }

        public void OnCreditsBackButtonPressed()
        {
            StopAll();
            creditsCanvasfadeCanvasGroup.Fade(false);

            // Clearing the flag stops Update from changing the speed or reading cancel after the
            // screen closes.
            isInitialized = false;
        }

        public void OnInitializeCredits()
        {
            StopAll();
            InitializeMainMenuCredits();
            
            // Set one frame later, so Update ignores input on the frame the credits were opened.
            InvokeAlternatives.InvokeAfterFrame(this, () => isInitialized = true);
        }

        
    }
}
