using GalreNia.Variables;
using TMPro;
using UnityEngine;

namespace Astrea.UI.FeedbackTexts
{
    /// <summary>
    /// Floating number over a unit for an amount purified or corrupted, or for an amount blocked:
    /// it drifts up and to the side it is sent, fades, then returns itself to the pool. The same
    /// component drives the purify/corrupt prefab and the blocked prefab.
    /// </summary>
    public class PurifyCorruptTextFeedback : MonoBehaviour
    {
        [Header("Movement")]
        [SerializeField] private Vector3 startOffset;
        [SerializeField] private Vector2 moveOffset = new Vector2(1f, 1f);
        [SerializeField] private float moveDuration;
        [SerializeField] private AnimationCurve moveCurve;

        [Header("Fade")]
        [SerializeField] private AnimationCurve fadeCurve;
        [SerializeField] private float delayToFade;
        [SerializeField] private float fadeDuration;
        [SerializeField] private float delayToStore;

        [Header("Colors")]
        [SerializeField] private Color purifyColor = Color.white;
        [SerializeField] private Color corruptColor = Color.white;

        [Header("Components")]
        [SerializeField] private TMP_Text feedbackText;
        [SerializeField] private CanvasGroup canvasGroup;

        [Header("Assets")]
        [SerializeField] private TransformReference purifyCorruptFeedbackCanvasTransformReference;

        public void PlayPurifyCorruptFeedback(int amount, bool purify, Vector3 unitPosition, FeedbackDirectionEnum feedbackDirectionEnum)
        {
            PlayFeedback(amount, purify, unitPosition, feedbackDirectionEnum);
        }

        /// <summary>
        /// purifyBlocked picks the purify colour for a blocked purification, the corrupt colour for
        /// a blocked corruption.
        /// </summary>
        public void PlayBlockFeedback(bool purifyBlocked, int amountBlocked, Vector3 unitPosition, FeedbackDirectionEnum feedbackDirectionEnum)
        {
            PlayFeedback(amountBlocked, purifyBlocked, unitPosition, feedbackDirectionEnum);
        }

        /// <summary>
        /// LEFT drifts to the left, RIGHT to the right, by moveOffset. delayToStore should be at
        /// least delayToFade plus fadeDuration, or the number is pooled mid-fade.
        /// </summary>
        private void PlayFeedback(int amount, bool purify, Vector3 unitPosition, FeedbackDirectionEnum feedbackDirectionEnum)
        {
            transform.SetParent(purifyCorruptFeedbackCanvasTransformReference.value);
            transform.localScale = Vector3.one;
            canvasGroup.alpha = 1f;

            feedbackText.SetText(amount.ToString());
            feedbackText.color = purify ? purifyColor : corruptColor;

            float direction = feedbackDirectionEnum == FeedbackDirectionEnum.LEFT ? -1f : 1f;
            Vector3 startPosition = unitPosition.ZeroZ() + startOffset;
            Vector3 endPosition = startPosition + new Vector3(moveOffset.x * direction, moveOffset.y, 0f);
            transform.position = startPosition;

            StartCoroutine(CoroutineUtility.CurveRoutine(moveDuration, moveCurve, (t, v) =>
            {
                transform.position = Vector3.LerpUnclamped(startPosition, endPosition, v);
            }));

            InvokeAlternatives.Invoke(this, delayToFade, () =>
            {
                StartCoroutine(CoroutineUtility.CurveRoutine(fadeDuration, fadeCurve, (t, v) =>
                {
                    canvasGroup.alpha = Mathf.LerpUnclamped(1f, 0f, v);
                }));
            });

            InvokeAlternatives.Invoke(this, delayToStore, () => { ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject); });
        }
    }
}
