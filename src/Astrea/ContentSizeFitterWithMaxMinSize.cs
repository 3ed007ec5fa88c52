using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Content size fitter whose height stays between a minimum and a maximum. A negative limit is
    /// off; ActionDescriptionPanel sets maxHeight to -1 before measuring the text and back to a
    /// limit when the text is too tall.
    /// </summary>
    public class ContentSizeFitterWithMaxMinSize : ContentSizeFitter
    {
        [Header("Height Limits")]
        [SerializeField] private float minHeight = -1f;
        public float maxHeight = -1f;

        public override void SetLayoutVertical()
        {
            base.SetLayoutVertical();

            RectTransform rectTransform = transform as RectTransform;
            if (rectTransform == null)
            {
                return;
            }

            float height = rectTransform.sizeDelta.y;

            if (maxHeight >= 0f && height > maxHeight)
            {
                height = maxHeight;
            }

            if (minHeight >= 0f && height < minHeight)
            {
                height = minHeight;
            }

            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
        }
    }
}
