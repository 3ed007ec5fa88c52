using System.Collections;
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Pooled popup over a unit telling that an effect was gained, raised, lowered or removed: the
    /// effect's icon and name with the amount, which zooms in, fades, then returns to the pool.
    /// </summary>
    public class OmenEffectFeedback : MonoBehaviour
    {
        [Header("Animation")]
        [SerializeField] private AnimationCurve zoomCurve;
        [SerializeField] private float zoomDuration;
        [SerializeField] private float zoomAmount = 1.2f;
        [SerializeField] private AnimationCurve fadeCurve;
        [SerializeField] private float delayToFade;
        [SerializeField] private float fadeDuration;
        [SerializeField] private float delayToStore;

        [Header("Components")]
        [SerializeField] private Image effectImage;
        [SerializeField] private TextMeshProUGUI feedbackText;

        [Header("Remove Feedback")]
        [SerializeField] private Color removedEffectColor = new Color(0.5f, 0.5f, 0.5f, 1f);

        [Header("Assets")]
        [SerializeField] private TransformReference purifyCorruptFeedbackCanvasTransformReference;

        /// <summary>
        /// The effect was gained: its name, with the amount when it has one.
        /// </summary>
        public void PlayEffectFeedback(Effect effect, int amount, Vector3 unitPosition)
        {
            string text = amount > 0 && !effect.HideEffectValue ? amount + " " + effect.GetEffectName() : effect.GetEffectName();
            Play(effect, text, GetEffectColor(effect), unitPosition);
        }

        /// <summary>
        /// The effect went away: its name, greyed.
        /// </summary>
        public void PlayRemoveEffectFeedback(Effect effect, Vector3 unitPosition)
        {
            Play(effect, effect.GetEffectName(), removedEffectColor, unitPosition);
        }

        /// <summary>
        /// The effect's amount changed: the signed change and its name, e.g. "+2" or "-1".
        /// </summary>
        public void PlayIncreaseDecreaseEffectFeedback(Effect effect, Vector3 unitPosition, int amount)
        {
            string sign = amount > 0 ? "+" : "";
            Play(effect, sign + amount + " " + effect.GetEffectName(), GetEffectColor(effect), unitPosition);
        }

        private Color GetEffectColor(Effect effect)
        {
            return effect.EnableColorReference ? effect.EffectColorReference.Value : effect.EffectColor;
        }

        private void Play(Effect effect, string text, Color color, Vector3 unitPosition)
        {
            // Reparented to a shared canvas, flattened and with its scale reset, as EffectFeedback
            // does, since pooled popups come back as they were left.
            transform.SetParent(purifyCorruptFeedbackCanvasTransformReference.value);
            transform.position = unitPosition.ZeroZ();
            transform.localScale = Vector3.one;

            feedbackText.SetText(text);
            feedbackText.color = color;
            effectImage.sprite = effect.EffectSprite;
            effectImage.color = effect.ApplyColorToActionIcon ? color : Color.white;

            Vector3 targetZoom = Vector3.one * zoomAmount;
            StartCoroutine(CoroutineUtility.CurveRoutine(zoomDuration, zoomCurve, (t, v) =>
            {
                effectImage.transform.localScale = Vector3.LerpUnclamped(Vector3.one, targetZoom, v);
            }));

            InvokeAlternatives.Invoke(this, delayToFade, () =>
            {
                StartCoroutine(effectImage.FadeSprite(0, fadeDuration, fadeCurve));
                StartCoroutine(feedbackText.FadeSprite(0, fadeDuration, fadeCurve));
            });

            InvokeAlternatives.Invoke(this, delayToStore, () => { PoolHandler.Instance.StoreObject(gameObject); });
        }
    }
}
