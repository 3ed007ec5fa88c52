using DG.Tweening;
using UnityEngine;

namespace GalreNia
{
    /// <summary>
    /// The title menu's cursor. It sits on the hovered menu item (its local position stands for
    /// the selected item) and shows or hides the menu item labels.
    /// </summary>
    public class TitleMenuCursor : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private CanvasGroup itemLabelsCanvasGroup;

        [Header("Animation")]
        [SerializeField] private float fadeDuration = 1f;

        /// <summary>
        /// False until the title screen's start press has shown the menu.
        /// </summary>
        public bool itemsVisible;

        public void SetItemLabelsVisible(bool value)
        {
            itemsVisible = value;

            itemLabelsCanvasGroup.interactable = value;
            itemLabelsCanvasGroup.blocksRaycasts = value;
            DOTween.To(() => itemLabelsCanvasGroup.alpha, alpha => itemLabelsCanvasGroup.alpha = alpha, value ? 1f : 0f, fadeDuration);
        }

        /// <summary>
        /// The cursor and the items share a parent, so the item's local position is used as is.
        /// </summary>
        public void MoveToItem(TitleMenuItem titleMenuItem)
        {
            transform.localPosition = titleMenuItem.transform.localPosition;
        }
    }
}
