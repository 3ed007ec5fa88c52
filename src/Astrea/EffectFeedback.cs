/*
 * Shows a short-lived icon and label for an effect at a unit's position. Initialize moves the
 * object under a shared canvas and sets its sprite, text and colors. It then starts a curve-driven
 * zoom, a delayed fade of both the image and the text, and a later return of the object to the
 * pool. Nothing happens until Initialize is called, so a reused pooled object is fully set up
 * again on each call.
 */
using DG.Tweening;
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class EffectFeedback : MonoBehaviour
    {
        [Header("Animation")]
        [SerializeField] private AnimationCurve zoomCurve;
        [SerializeField] private float zoomDuration;
        [SerializeField] private float zoomAmount;
        
        [SerializeField] private AnimationCurve fadeCurve;
        [SerializeField] private float delayToFade;
        [SerializeField] private float fadeDuration;
        [SerializeField] private float delayToStore;

        [SerializeField] private Image effectImage;
        [SerializeField] private TextMeshProUGUI feedbackText;
        
        [Header("Assets")]
        [SerializeField] private TransformReference purifyCorruptFeedbackCanvasTransformReference;

        public void Initialize(Effect effect, Vector3 unitPosition)
        {
            transform.SetParent(purifyCorruptFeedbackCanvasTransformReference.value);
            transform.position = unitPosition.ZeroZ();
            // SetParent keeps the world transform by default, which can leave a different local
            // scale under the new parent, so the scale is reset after reparenting.
            transform.localScale = Vector3.one;
            feedbackText.SetText(effect.GetEffectName());
            
            Color color = effect.EnableColorReference ? effect.EffectColorReference.Value : effect.EffectColor;
            // The text always takes the effect color, while the icon stays white unless
            // ApplyColorToActionIcon is set.
            effectImage.color = effect.ApplyColorToActionIcon ? color : Color.white;
            feedbackText.color = color;
            
            effectImage.sprite = effect.EffectSprite;

            Vector3 targetZoom = Vector3.one * zoomAmount;
            // LerpUnclamped lets curve values outside 0 to 1 overshoot. With zoomAmount 1.5 and a
            // curve value of 1.2, the icon scale is 1 + 0.5 × 1.2 = 1.6.
            StartCoroutine(CoroutineUtility.CurveRoutine(zoomDuration, zoomCurve, (t, v) =>
            {
                effectImage.transform.localScale = Vector3.LerpUnclamped(Vector3.one, targetZoom, v);
            }));
            
            InvokeAlternatives.Invoke(this, delayToFade, () =>
            {
                StartCoroutine(effectImage.FadeSprite(0, fadeDuration, fadeCurve));
                StartCoroutine(feedbackText.FadeSprite(0, fadeDuration, fadeCurve));
            });
            
            // Both timers start together at Initialize, so delayToStore is counted from this call,
            // not from the end of the fade.
            InvokeAlternatives.Invoke(this, delayToStore, () => { PoolHandler.Instance.StoreObject(gameObject); });
        }
    }
}
