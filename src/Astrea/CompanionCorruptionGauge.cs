/*
 * Drives a companion corruption bar: an Image fill plus a "current / max" text. Initialize sets
 * which side the fill grows from, stores the max and empties the bar. The update methods animate
 * the fill from its present fillAmount to current/max over fillDuration, shaped by fillCurve, then
 * rewrite the text. With purifyDecreasing the fill starts from the right and the text shows the
 * remaining margin (max minus current) instead of raw corruption.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


namespace Astrea
{
    public class CompanionCorruptionGauge : MonoBehaviour
    {
        [Header("Fill Animation")]
        [SerializeField]
        private float fillDuration;
        [SerializeField]
        private AnimationCurve fillCurve;
        [Header("Direction")]
        [SerializeField]
        private bool purifyDecreasing = true;
        [Header("Components Corruption Gauge")]
        [SerializeField]
        private Image gaugeFill;
        [SerializeField]
        private TextMeshProUGUI corruptionAmountText;

        /// <summary>
        /// Held as a float so the division in FillAnimation is floating point, not integer.
        /// </summary>
        private float maxCorruption;

        public void Initialize(int companionMaxCorruption)
        {
            if (purifyDecreasing)
            {
                gaugeFill.fillOrigin = (int)Image.OriginHorizontal.Right;
            }
            else
            {
                gaugeFill.fillOrigin = (int)Image.OriginHorizontal.Left;
            }
            maxCorruption = companionMaxCorruption;
            // Set directly, with no animation, so the first animated update starts from an empty
            // bar.
            gaugeFill.fillAmount = 0;

            UpdateCorruptionText(0);
        }

        public void UpdateMaxCorruption(float currentCorruption, int companionMaxCorruption)
        {
            // The max is replaced before animating so the target ratio uses the new max.
            maxCorruption = companionMaxCorruption;

            FillAnimation(gaugeFill, currentCorruption, maxCorruption);
            UpdateCorruptionText(currentCorruption);
        }
        public void UpdateCorruptionGauge(float currentCorruption)
        {
            FillAnimation(gaugeFill, currentCorruption, maxCorruption);
            UpdateCorruptionText(currentCorruption);
        }

        private void FillAnimation(Image gauge, float currentAmount, float maxAmount)
        {
            float startingFill = gauge.fillAmount;
            // Example: current 3, max 10 gives a target fill of 0.3.
            float targetFill = currentAmount / maxAmount;

            // Each call starts its own curve routine. startingFill is captured at call time, not
            // when the routine runs.
            StartCoroutine(CoroutineUtility.CurveRoutine(fillDuration, fillCurve, (t, v) =>
            {
                // v is the curve's output. Mathf.Lerp clamps it to 0..1, so a curve overshooting 1
                // cannot push the fill past targetFill.
                gauge.fillAmount = Mathf.Lerp(startingFill, targetFill, v);
            }));
        }

        private void UpdateCorruptionText(float currentCorruption)
        {
            float currentCorruptionAmount = currentCorruption;
            if (purifyDecreasing)
            {
                // Example: max 10, current 3 shows "7 / 10".
                currentCorruptionAmount = maxCorruption - currentCorruption;
            }
            corruptionAmountText.SetText(string.Format("{0} / {1}", currentCorruptionAmount.ToString(), maxCorruption.ToString()), true);
        }
    }
}
