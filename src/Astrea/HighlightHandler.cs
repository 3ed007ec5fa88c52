/*
 * Base behaviour for animating one float shader property on a sprite renderer. A property block
 * created in Awake holds the current values. Each highlight call tweens the property from its
 * current value in the block to a target over a curve-shaped duration, then runs an optional
 * callback.
 */
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    public class HighlightHandler : MonoBehaviour
    {
        [Header("Highlight")]
        [SerializeField] protected SpriteRenderer highlightSpriteRenderer;
        [SerializeField] private FloatReference highlightDurationReference;
        [SerializeField] private AnimationCurveReference highlightCurveReference;

        protected MaterialPropertyBlock mpb;

        private float highlightDuration => highlightDurationReference.Value;
        private AnimationCurve highlightCurve => highlightCurveReference.Value;

        private void Awake()
        {
            // Must exist before any HighLightAnimation call, because both overloads read from it.
            mpb = new MaterialPropertyBlock();
        }

        protected void HighLightAnimation(string property, float finalValue, System.Action afterHighlightAction = null)
        {
            // Uses the shared duration from the referenced float variable.
            HighLightAnimation(property, finalValue, highlightDuration, afterHighlightAction);
        }

        protected void HighLightAnimation(string property, float finalValue, float highlightDurationCustom, System.Action afterHighlightAction = null)
        {
            // The start value is read from the block, not the material, so a property never
            // written to the block starts from 0.
            var startingValue = mpb.GetFloat(property);

            // The curve output v, not the raw time t, drives the lerp. For example, going from 0
            // to 1 with v = 0.5 writes 0.5.
            StartCoroutine(CoroutineUtility.CurveRoutine(highlightDurationCustom, highlightCurve,
                (t, v) => highlightSpriteRenderer.SetRendererFloat(mpb, property, Mathf.Lerp(startingValue, finalValue, v)),
                afterHighlightAction));
        }
    }
}
