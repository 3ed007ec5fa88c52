using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// On-screen icon for one blessing: its sprite, its counter, the feedback played each time the
    /// blessing acts (queued so that quick activations play one after the other), its blinking
    /// while it is about to act, and its removal. The same prefab also shows blessings in the
    /// compendium and run stats, where the blessing's counter is left alone. In the compendium it
    /// shows the blessing's discovery state as the dice tab's entries do.
    /// </summary>
    public class OmenInstance : ZoomableInstance
    {
        [Header("Components")]
        [SerializeField] private Image omenImage;
        [SerializeField] private Image omenGlowImage;
        [SerializeField] private TextMeshProUGUI omenCounterText;
        [SerializeField] private DOTweenAnimation omenImageDOTween;
        [SerializeField] private DOTweenAnimation backgroundImageDOTween;

        [Header("Compendium")]
        [SerializeField] private bool compendium;
        [SerializeField] private TextMeshProUGUI omenNameText;
        [SerializeField] private GameObject lockedIcon;
        [SerializeField] private ButtonDescriptionData lockedButtonDescriptionData;
        [SerializeField] private ButtonDescriptionData undiscoveredButtonDescriptionData;

        [Header("Action Description Panel")]
        [SerializeField] private bool upAlignment;

        [Header("Feedback")]
        [SerializeField] private float timeBetweenFeedbacks = 0.3f;
        [SerializeField] private float glowDuration = 0.4f;
        [SerializeField] private float shakeDuration = 0.3f;
        [SerializeField] private float shakePower = 0.1f;
        [SerializeField] private EventReference omenActivationSFX;

        [Header("Destroy")]
        [SerializeField] private float destroyDuration = 0.5f;

        private OmenData omenData;
        private readonly Queue<Action> feedbacksQueue = new Queue<Action>();
        private Coroutine feedbacksCoroutine;
        private CompendiumItemState compendiumItemState;

        public OmenData OmenData => omenData;
        public bool Compendium => compendium;

        /// <summary>
        /// Shows the blessing. Outside the compendium the blessing takes the given counter, such as
        /// the one saved with the run. In the compendium an undiscovered or locked blessing hides its
        /// icon and name, a locked one shows the locked icon, and its tooltip tells its state.
        /// </summary>
        public void Initialize(OmenData omenData, int omenCounter = 0)
        {
            this.omenData = omenData;

            feedbacksQueue.Clear();
            feedbacksCoroutine = null;
            StopBlinkingFeedback();
            ResetScale();

            compendiumItemState = compendium ? omenData.CompendiumItemState : CompendiumItemState.Discovered;
            bool discovered = compendiumItemState == CompendiumItemState.Discovered;

            omenImage.sprite = discovered ? omenData.OmenSprite : null;
            omenImage.material = omenData.EnableColorMask ? omenData.omenSpriteColorMask : null;
            Color glowColor = omenData.OmenTier.OmenGlowColor;
            glowColor.a = 0;
            omenGlowImage.color = glowColor;

            if (!compendium)
            {
                omenData.SetCounter(omenCounter);
            }
            else
            {
                omenNameText.text = discovered ? omenData.GetOmenName() : "??????";
                lockedIcon.SetActive(compendiumItemState == CompendiumItemState.Locked);
            }

            ToggleOmenCounter(!compendium && omenData.EnableOmenCounter && !omenData.DisableOmenCounterText);
            UpdateOmenCounter();
        }

        public override void InitializeActionDescriptionPanel()
        {
            if (compendiumItemState != CompendiumItemState.Discovered)
            {
                actionDescriptionPanel.InitializeButtonDescription(compendiumItemState == CompendiumItemState.Locked ? lockedButtonDescriptionData : undiscoveredButtonDescriptionData);
                return;
            }

            actionDescriptionPanel.InitializeOmenInstance(omenData, upAlignment, false, this);
        }

        #region Counter
        public void UpdateOmenCounter()
        {
            omenCounterText.SetText(omenData.Counter.ToString());
        }

        public void ToggleOmenCounter(bool value)
        {
            omenCounterText.gameObject.SetActive(value);
        }
        #endregion

        #region Feedback
        /// <summary>
        /// Queues one activation feedback; the queue plays them spaced out, one at a time.
        /// </summary>
        public void EnqueueOmenFeedbackAndPlay()
        {
            feedbacksQueue.Enqueue(ActivateOmenFeedback);
            if (feedbacksCoroutine == null)
            {
                feedbacksCoroutine = StartCoroutine(PlayFeedbacksCoroutine());
            }
        }

        private IEnumerator PlayFeedbacksCoroutine()
        {
            while (feedbacksQueue.Count > 0)
            {
                feedbacksQueue.Dequeue().Invoke();
                yield return new WaitForSeconds(timeBetweenFeedbacks);
            }
            feedbacksCoroutine = null;
        }

        /// <summary>
        /// The blessing glows, shakes and plays its sound at once.
        /// </summary>
        public void ActivateOmenFeedback()
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(omenActivationSFX);
            PlayOmenShakeFeedback();
            StartCoroutine(GlowCoroutine());
        }

        private IEnumerator GlowCoroutine()
        {
            Color glowColor = omenGlowImage.color;
            yield return CoroutineUtility.CurveRoutine(glowDuration, CoroutineUtility.LinearCurve(), (t, v) =>
            {
                glowColor.a = 1f - v;
                omenGlowImage.color = glowColor;
            });
        }

        public void PlayOmenShakeFeedback()
        {
            CoroutineUtility.ShakeRoutine(this, omenImage.transform, shakeDuration, shakePower);
        }

        public void PlayBlinkingFeedback()
        {
            omenImageDOTween.DOPlay();
            backgroundImageDOTween.DOPlay();
        }

        public void StopBlinkingFeedback()
        {
            omenImageDOTween.DORewind();
            backgroundImageDOTween.DORewind();
        }
        #endregion

        /// <summary>
        /// The blessing shrinks away, then the callback runs (it returns the icon to the pool).
        /// </summary>
        public void DestroyOmen(Action destroyCallback)
        {
            StopBlinkingFeedback();
            StartCoroutine(DestroyOmenCoroutine(destroyCallback));
        }

        private IEnumerator DestroyOmenCoroutine(Action destroyCallback)
        {
            Vector3 startingScale = transform.localScale;
            yield return CoroutineUtility.CurveRoutine(destroyDuration, CoroutineUtility.LinearCurve(), (t, v) =>
            {
                transform.localScale = Vector3.Lerp(startingScale, Vector3.zero, v);
            });
            destroyCallback?.Invoke();
            transform.localScale = startingScale;
        }
    }
}
