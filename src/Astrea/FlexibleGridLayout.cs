using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Grid layout that fits its active children into its own rect: as many columns as the square
    /// root of the child count (rounded up), as many rows as needed, and cells stretched to fill
    /// the space left after padding and spacing. Callers switch it off once the children are
    /// placed, so later changes to the children are not laid out again.
    /// </summary>
    public class FlexibleGridLayout : LayoutGroup
    {
        [Header("Grid")]
        [SerializeField] private Vector2 spacing;

        private readonly List<RectTransform> layoutChildren = new List<RectTransform>();
        private int rows;
        private int columns;
        private Vector2 cellSize;

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();

            layoutChildren.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform child = transform.GetChild(i) as RectTransform;
                if (child != null && child.gameObject.activeSelf)
                {
                    layoutChildren.Add(child);
                }
            }

            if (layoutChildren.Count == 0)
            {
                rows = 0;
                columns = 0;
                return;
            }

            columns = Mathf.CeilToInt(Mathf.Sqrt(layoutChildren.Count));
            rows = Mathf.CeilToInt(layoutChildren.Count / (float)columns);

            Rect rect = ((RectTransform)transform).rect;
            float width = rect.width - padding.left - padding.right - spacing.x * (columns - 1);
            float height = rect.height - padding.top - padding.bottom - spacing.y * (rows - 1);
            cellSize = new Vector2(width / columns, height / rows);
        }

        /// <summary>
        /// Rows, columns and cell size all come from the horizontal pass.
        /// </summary>
        public override void CalculateLayoutInputVertical()
        {
        }

        public override void SetLayoutHorizontal()
        {
            PlaceChildren();
        }

        public override void SetLayoutVertical()
        {
            PlaceChildren();
        }

        /// <summary>
        /// Fills the grid row by row from the top left corner.
        /// </summary>
        private void PlaceChildren()
        {
            if (columns == 0)
            {
                return;
            }

            Rect rect = ((RectTransform)transform).rect;

            for (int i = 0; i < layoutChildren.Count; i++)
            {
                int row = i / columns;
                int column = i % columns;
                RectTransform child = layoutChildren[i];

                child.sizeDelta = cellSize;
                float x = rect.x + padding.left + (cellSize.x + spacing.x) * column + cellSize.x * child.pivot.x;
                float y = rect.y + rect.height - padding.top - (cellSize.y + spacing.y) * row - cellSize.y * (1f - child.pivot.y);
                child.anchoredPosition = new Vector2(x, y);
            }
        }
    }
}
