using System;
using System.Collections;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Fades the CanvasGroup on this object in or out. Interaction and raycast blocking follow the
    /// direction at once, so a panel fading out can no longer be clicked. The fade runs on real
    /// time, so it also completes while the game is paused. The object's active state is left to
    /// the caller.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class FadeCanvasGroup : MonoBehaviour
    {
        [Header("Fade")]
        [SerializeField] private float fadeDuration = 0.3f;
        [SerializeField] private AnimationCurve fadeCurve = CoroutineUtility.LinearCurve();

        private CanvasGroup canvasGroup;
        private Coroutine fadeCoroutine;

        public CanvasGroup CanvasGroup
        {
            get
            {
                if (canvasGroup == null)
                {
                    canvasGroup = GetComponent<CanvasGroup>();
                }
                return canvasGroup;
            }
        }

        /// <summary>
        /// Starts a fade to alpha 1 (fadeIn) or 0, replacing any fade still running; the replaced
        /// fade's onComplete does not run. A negative duration uses the serialized one. On an
        /// inactive object the alpha is set at once and onComplete runs right away.
        /// </summary>
        public void Fade(bool fadeIn, Action onComplete = null, float duration = -1f)
        {
            if (fadeCoroutine != null)
            {
                StopCoroutine(fadeCoroutine);
                fadeCoroutine = null;
            }

            float targetAlpha = fadeIn ? 1f : 0f;
            CanvasGroup.interactable = fadeIn;
            CanvasGroup.blocksRaycasts = fadeIn;

            if (!gameObject.activeInHierarchy)
            {
                CanvasGroup.alpha = targetAlpha;
                onComplete?.Invoke();
                return;
            }

            float fadeTime = duration < 0f ? fadeDuration : duration;
            fadeCoroutine = StartCoroutine(FadeRoutine(fadeTime, targetAlpha, onComplete));
        }

        /// <summary>
        /// Event-listener entry point; the same as Fade with the default duration.
        /// </summary>
        public void OnFadeWithAction(bool fadeIn, Action onComplete)
        {
            Fade(fadeIn, onComplete);
        }

        private IEnumerator FadeRoutine(float duration, float targetAlpha, Action onComplete)
        {
            yield return CanvasGroup.FadeCanvasGroupCoroutine(duration, targetAlpha, fadeCurve, true);

            fadeCoroutine = null;
            onComplete?.Invoke();
        }
    }
}
