/*
 * Plays the title screen's exit from the press-start state. ShowLabels asks the cursor to show its
 * item labels and tweens the logo's scale and anchored position over one second. It also fades the
 * press-start text out, disables the text when the fade ends, and deactivates this object.
 */
#region

using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace GalreNia
{
    public class StartButton : MonoBehaviour
    {
        [SerializeField]
        private TitleMenuCursor cursor;

        [SerializeField]
        private RectTransform titleLogoImage;

        [SerializeField]
        private TextMeshProUGUI pressStartText;


        [Header("Tweening")]
        [SerializeField]
        private RectTransform tweenToPosition;

        /// <summary>
        /// Scale the logo ends at; z stays 1.
        /// </summary>
        [SerializeField]
        private Vector3 tweenToScale = new Vector3(0.17f, 0.17f, 1);

        private const float UI_CONVERSION_FACTOR = 0.0046f;

        private const float GIZMOS_RADIUS = 0.23f;

        #region API
        public void ShowLabels()
        {
            if (cursor != null)
            {
                cursor.SetItemLabelsVisible(true);
            }

            if (titleLogoImage != null)
            {
                titleLogoImage.DOScale(tweenToScale, 1f)
                    .SetAs(new TweenParams().SetLoops(1).SetEase(Ease.OutQuad));

                // Animates anchoredPosition toward the anchored position of tweenToPosition, with
                // the same one-second OutQuad timing as the scale tween.
                DOTween.To(() => titleLogoImage.anchoredPosition,
                    v => titleLogoImage.anchoredPosition = v,
                    tweenToPosition.anchoredPosition,
                    1f).SetAs(new TweenParams().SetLoops(1).SetEase(Ease.OutQuad));
            }

            if (pressStartText != null)
            {
                // The fade drives TextMeshPro's alpha to 0; disabling the text afterwards stops it
                // rendering at all.
                DOTween.To(() => pressStartText.alpha,
                    (alpha) => pressStartText.alpha = alpha,
                    0,
                    1f).SetAs(new TweenParams().SetLoops(1).SetEase(Ease.OutQuad))
                    .OnComplete(() => pressStartText.enabled = false);
            }

            // Deactivate self
            gameObject.SetActive(false);
        }

        /// <summary>
        /// In the editor, draws a magenta arrow from the logo to its tween destination while this
        /// object is selected.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            if (tweenToPosition != null && titleLogoImage != null)
            {
                Gizmos.color = Color.magenta;
                Evvatia.Gizmos.DrawArrowFromTo(titleLogoImage.position, tweenToPosition.position, 0.25f, 20f);
            }
        }
        #endregion
    }
}
