/*
 * Gives rune outlines their materials and brightness animations on top of the base outline
 * handler. Awake makes private copies of the three outline materials. UpdateOutlineAndMustUse
 * swaps between the must-use and normal copies at brightness 0, and highlighting temporarily swaps
 * in the highlight copy. ToggleOutline and the hover animation then drive the shader's _Brightness
 * value and share shineCoroutine, so a new animation replaces a running one. Resting brightness is
 * mustUseDefaultBrightness for must-use runes and defaultOutlineBrightness otherwise.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GalreNia.Variables;
using GalreNia;


namespace Astrea
{
    public class RuneInstanceOutlineHandler : ActionInstanceOutlineHandler
    {
        [Header("Texture Outline")]
        [SerializeField] protected float defaultOutlineBrightness;
        [SerializeField] private Material playerDiceOutline;
        [SerializeField] private Material mustUseOutline;
        [SerializeField] private Material highlightOutline;
        [SerializeField] private float mustUseDefaultBrightness;
        
        [Header("Brightness Animation")]
        [SerializeField] protected float shinyOutlineBrightness;
        [SerializeField] private FloatReference brightnessOnDurationReference;
        [SerializeField] private AnimationCurveReference brightnessOnCurveReference;
        [SerializeField] private FloatReference brightnessStayBrightDurationReference;
        [SerializeField] private FloatReference brightnessOffDurationReference;
        [SerializeField] private AnimationCurveReference brightnessOffCurveReference;

        [Header("Components")]
        [SerializeField] protected Image outlineImage;

        protected Material playerDiceOutlineRuntime;
        protected Material mustUseOutlineRuntime;
        protected Material highlightOutlineRuntime;
        
        protected Coroutine shineCoroutine = null;

        void Awake()
        {
            // Instantiating gives each rune its own material copies, so setting _Brightness on one
            // rune doesn't change others that use the same asset.
            playerDiceOutlineRuntime = Instantiate(playerDiceOutline);
            mustUseOutlineRuntime = Instantiate(mustUseOutline);
            highlightOutlineRuntime = Instantiate(highlightOutline);
            // Starts the material assigned in the scene with no visible outline.
            outlineImage.material.SetFloat("_Brightness", 0);
        }
        
         
        public void HighlightRuneInstance()
        {
            // Only the material changes here; brightness is restored by
            // RemoveHighlightRuneInstance.
            outlineImage.material = highlightOutlineRuntime;
        }
        public void RemoveHighlightRuneInstance()
        {
            // Recomputing must-use puts back the matching material at brightness 0, then the
            // resting brightness is set directly with no animation.
            UpdateOutlineAndMustUse();
            outlineImage.material.SetFloat("_Brightness", mustUse? mustUseDefaultBrightness:defaultOutlineBrightness);
        }
        
        public override void UpdateOutlineAndMustUse()
        {
            base.UpdateOutlineAndMustUse();
            if (mustUse)
            {
                outlineImage.material = mustUseOutlineRuntime;
                // Each swap resets brightness to 0, so the outline stays hidden until
                // ToggleOutline or a highlight removal raises it.
                outlineImage.material.SetFloat("_Brightness", 0);
            }
            else
            {
                outlineImage.material = playerDiceOutlineRuntime;
                outlineImage.material.SetFloat("_Brightness", 0);
            }
        }
        
        public override void ToggleOutline(bool toggle, bool animation = true)
        {
            // Coroutines can't start on an inactive object, so inactive runes are skipped
            // entirely, even on the instant path.
            if (!gameObject.activeInHierarchy) return;

            if (!animation)
            {
                // The target is the resting brightness when toggled on and 0 when off.
                outlineImage.material.SetFloat("_Brightness", toggle ? mustUse ? mustUseDefaultBrightness : defaultOutlineBrightness : 0);
                return;
            }

            if (shineCoroutine != null)
            {
                // StopAllCoroutines also ends a running base-class shake.
                StopAllCoroutines();
                shineCoroutine = null;
            }

            Material currentMaterial = outlineImage.material;
            float startValue = outlineImage.material.GetFloat("_Brightness");
            float targetValue = toggle? mustUse? mustUseDefaultBrightness: defaultOutlineBrightness: 0;

            // Fades over 0.2 seconds from the current value: going from 0 toward a resting value
            // of 0.8, a curve value v of 0.5 gives 0.4.
            shineCoroutine = StartCoroutine(CoroutineUtility.CurveRoutine(0.2f, (t, v) =>
            {
                float brightness = Mathf.Lerp(startValue, targetValue, v);
                outlineImage.material.SetFloat("_Brightness", brightness);
            }, () => shineCoroutine = null));
        }

        protected override void PlayActionBrightnessAnimation()
        {
            if (shineCoroutine != null)
            {
                // A running animation is stopped before the new one takes over the handle.
                StopCoroutine(shineCoroutine);
            }
            shineCoroutine = StartCoroutine(ActionBrightnessAnimation());
        }

        IEnumerator ActionBrightnessAnimation()
        {
            // Discarding runes skip the whole animation, including the shake.
            if (!actionInstance.Discarding)
            {
                Shake();
                Material currentMaterial = outlineImage.material;
                float startValue = outlineImage.material.GetFloat("_Brightness");
                float targetValue = shinyOutlineBrightness;
                // Phase one ramps from the current brightness up to shinyOutlineBrightness along
                // the on curve.
                yield return StartCoroutine(CoroutineUtility.CurveRoutine(brightnessOnDurationReference.Value, brightnessOnCurveReference.Value, (t, v) =>
                {
                    float brightness = Mathf.Lerp(startValue, targetValue, v);
                    outlineImage.material.SetFloat("_Brightness", brightness);
                }));
                
                yield return new WaitForSeconds(brightnessStayBrightDurationReference.Value);
                // The resting value is read after the hold, so a change in must-use state during
                // the ramp and hold is reflected.
                float brightnessValue = defaultOutlineBrightness;
                if (mustUse)
                {
                    brightnessValue = mustUseDefaultBrightness;
                }
                // Phase two starts from shinyOutlineBrightness rather than the current value and
                // ramps down to the resting value.
                startValue = shinyOutlineBrightness;
                targetValue = brightnessValue;
                yield return StartCoroutine(CoroutineUtility.CurveRoutine(brightnessOffDurationReference.Value,
                    brightnessOffCurveReference.Value, (t, v) =>
                    {
                        float brightness = Mathf.Lerp(startValue, targetValue, v);
                        outlineImage.material.SetFloat("_Brightness", brightness);
                    }));
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                // After three end-of-frame waits, the resting value is written directly so
                // brightness ends exactly on it, and the handle is cleared.
                outlineImage.material.SetFloat("_Brightness", brightnessValue);
                shineCoroutine = null;
            }
        }
    }
}
