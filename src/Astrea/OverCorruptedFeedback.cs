using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Popup over an enemy that has just over-corrupted: it zooms in, fades, then returns itself to
    /// the pool.
    /// </summary>
    public class OverCorruptedFeedback : MonoBehaviour
    {
        [Header("Animation")]
        [SerializeField] private Vector3 positionOffset;
        [SerializeField] private AnimationCurve zoomCurve;
        [SerializeField] private float zoomDuration;
        [SerializeField] private float zoomAmount = 1.2f;

        [SerializeField] private AnimationCurve fadeCurve;
        [SerializeField] private float delayToFade;
        [SerializeField] private float fadeDuration;
        [SerializeField] private float delayToStore;

        [Header("Components")]
        [SerializeField] private Transform feedbackHolder;
        [SerializeField] private CanvasGroup canvasGroup;

        [Header("Assets")]
        [SerializeField] private TransformReference purifyCorruptFeedbackCanvasTransformReference;

        /// <summary>
        /// delayToStore should be at least delayToFade plus fadeDuration, or the popup is pooled
        /// mid-fade.
        /// </summary>
        public void PlayOverCorruptedFeedback(Vector3 corruptedAnimalPosition)
        {
            // Parented to the shared feedback canvas, on its plane, with the scale and alpha a
            // pooled instance may have kept from its last use reset.
            transform.SetParent(purifyCorruptFeedbackCanvasTransformReference.value);
            transform.position = corruptedAnimalPosition.ZeroZ() + positionOffset;
            transform.localScale = Vector3.one;
            feedbackHolder.localScale = Vector3.one;
            canvasGroup.alpha = 1f;

            Vector3 targetZoom = Vector3.one * zoomAmount;
            StartCoroutine(CoroutineUtility.CurveRoutine(zoomDuration, zoomCurve, (t, v) =>
            {
                feedbackHolder.localScale = Vector3.LerpUnclamped(Vector3.one, targetZoom, v);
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
