/*
 * Drives one outline material in two ways. It sets an extra outline color layer, copied from one
 * of the material's three outline colors or set to transparent black. It also pulses the
 * _OutlineIntensity vector: a pulse raises one component to highlightBrightness, holds, then eases
 * the whole vector to normalBrightnessVector. A new pulse stops the running one and starts from
 * whatever intensity the material holds at that moment.
 */
using System.Collections;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    public class DiceOutlineHandler : MonoBehaviour
    {
        /// <summary>
        /// Shader property IDs are looked up once and shared by all instances.
        /// </summary>
        private static readonly int OutlineIntensity = Shader.PropertyToID("_OutlineIntensity");
        private static readonly int ExtraOutlineColor = Shader.PropertyToID("_ExtraOutlineColor");
        private static readonly int OutlineColor1 = Shader.PropertyToID("_OutlineColor1");
        private static readonly int OutlineColor2 = Shader.PropertyToID("_OutlineColor2");
        private static readonly int OutlineColor3 = Shader.PropertyToID("_OutlineColor3");

        [Header("Brightness Animation")]
        [SerializeField] float highlightBrightness;
        [SerializeField] Vector4 normalBrightnessVector;
        [SerializeField] FloatReference brightnessOnDurationReference;
        [SerializeField] AnimationCurveReference brightnessOnCurveReference;
        [SerializeField] FloatReference brightnessStayBrightDurationReference;
        [SerializeField] FloatReference brightnessOffDurationReference;
        [SerializeField] AnimationCurveReference brightnessOffCurveReference;

        /// <summary>
        /// Every write goes to this Material object, so anything that renders with the same
        /// material shows the change.
        /// </summary>
        [Header("Outline Material")]
        [SerializeField] Material outlineMaterial;

        Coroutine brightnessCoroutine;
        Vector4 brightnessTargetVector;

        enum HighlightVectorEnum { MustUse, Normal, Transition }

        void Awake()
        {
            // Resets the intensity at load to normalBrightnessVector, the same vector every pulse
            // ends on.
            outlineMaterial.SetVector(OutlineIntensity, normalBrightnessVector);
        }

        #region Transition

        public void OnSetTransitionOutlineLayerColor(bool mustUse)
        {
            // Must-use copies the second outline color into the extra layer; otherwise the first
            // is copied.
            Color targetColor = outlineMaterial.GetColor(mustUse
                ? OutlineColor2
                : OutlineColor1);

            outlineMaterial.SetColor(ExtraOutlineColor, targetColor);
        }

        public void OnSetTransitionOutlineLayerYellowHighlightColor()
        {
            Color targetColor = outlineMaterial.GetColor(OutlineColor3);

            outlineMaterial.SetColor(ExtraOutlineColor, targetColor);
        }

        public void OnSetTransitionOutlineLayerNoColor()
        {
            // Writes a fully transparent black.
            outlineMaterial.SetColor(ExtraOutlineColor, new Color(0, 0, 0, 0));
        }

        #endregion

        //Action Face Brightness 
        #region

        public void OnPlayActionBrightnessAnimation(bool mustUse)
        {
            if (mustUse)
            {
                PlayActionBrightnessAnimation(HighlightVectorEnum.MustUse);
            }else
            {
                PlayActionBrightnessAnimation(HighlightVectorEnum.Normal);
            }
        }

        private void PlayActionBrightnessAnimation(HighlightVectorEnum highlightVectorEnum)
        {
            Vector4 currentIntensityVector = outlineMaterial.GetVector(OutlineIntensity);

            // Only one component changes: y for MustUse, x for Normal and w for any other value,
            // while the rest keep their current values. For example, current (1,1,1,1) with
            // highlightBrightness 3 and MustUse gives (1,3,1,1).
            if (highlightVectorEnum == HighlightVectorEnum.MustUse)
            {
                brightnessTargetVector = new Vector4(currentIntensityVector.x, highlightBrightness,
                    currentIntensityVector.z, currentIntensityVector.w);
            }
            else if (highlightVectorEnum == HighlightVectorEnum.Normal)
            {
                brightnessTargetVector = new Vector4(highlightBrightness, currentIntensityVector.y,
                    currentIntensityVector.z, currentIntensityVector.w);
            }
            else
            {
                brightnessTargetVector = new Vector4(currentIntensityVector.x, currentIntensityVector.y,
                    currentIntensityVector.z, highlightBrightness);
            }

            // Stopping the previous pulse lets the new one start from the partly animated
            // intensity instead of jumping.
            if (brightnessCoroutine != null)
            {
                StopCoroutine(brightnessCoroutine);
            }

            brightnessCoroutine = StartCoroutine(ActionBrightnessAnimation());
        }

        private IEnumerator ActionBrightnessAnimation()
        {
            // Read after any interrupted pulse, so the rise starts from the material's current
            // value.
            Vector4 startingVector = outlineMaterial.GetVector(OutlineIntensity);

            yield return StartCoroutine(CoroutineUtility.CurveRoutine(brightnessOnDurationReference.Value, brightnessOnCurveReference.Value,
                (t, v) =>
                {
                    outlineMaterial.SetVector(OutlineIntensity, Vector4.Lerp(startingVector, brightnessTargetVector, v));
                }));

            yield return new WaitForSeconds(brightnessStayBrightDurationReference.Value);

            yield return StartCoroutine(CoroutineUtility.CurveRoutine(brightnessOffDurationReference.Value, brightnessOffCurveReference.Value,
                (t, v) =>
                {
                    // The fall targets normalBrightnessVector in all four components, not the
                    // vector the rise started from.
                    outlineMaterial.SetVector(OutlineIntensity, Vector4.Lerp(brightnessTargetVector, normalBrightnessVector, v));
                }));

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            // The target and the handle are reset only after three end-of-frame waits, so
            // brightnessCoroutine stays non-null through them.
            brightnessTargetVector = normalBrightnessVector;
            brightnessCoroutine = null;
        }
        #endregion
    }
}
