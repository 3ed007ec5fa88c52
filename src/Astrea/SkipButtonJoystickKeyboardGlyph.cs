using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Hold-to-skip prompt: while the skip button is held its ring fills over holdDuration (real
    /// time, so it also fills while paused), and the skip is confirmed once full. Releasing early
    /// empties it again.
    /// </summary>
    public class SkipButtonJoystickKeyboardGlyph : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Image fillImage;

        [Header("Hold")]
        [SerializeField] private float holdDuration = 1f;

        private bool holding;
        private float holdTime;
        private bool skipConfirmed;

        public void PressedDownSkipButton()
        {
            if (skipConfirmed) return;

            holding = true;
            holdTime = 0f;
        }

        public void PressedUpSkipButton()
        {
            if (skipConfirmed) return;

            holding = false;
            holdTime = 0f;
            SetFill(0f);
        }

        public bool IsSkipConfirmed()
        {
            return skipConfirmed;
        }

        public void Reset()
        {
            holding = false;
            holdTime = 0f;
            skipConfirmed = false;
            SetFill(0f);
        }

        private void Update()
        {
            if (!holding) return;

            holdTime += Time.unscaledDeltaTime;
            float fill = holdDuration > 0f ? Mathf.Clamp01(holdTime / holdDuration) : 1f;
            SetFill(fill);

            if (fill >= 1f)
            {
                holding = false;
                skipConfirmed = true;
            }
        }

        private void SetFill(float value)
        {
            if (fillImage)
            {
                fillImage.fillAmount = value;
            }
        }
    }
}
