/*
 * Contract for a horizontal row of items of type T. The row is populated with an item list, its
 * row index and published and set ids. It can be inspected, selected, stored and hovered, and it
 * reports its vertical count and current zoomable line index.
 */
using System.Collections.Generic;

namespace Astrea
{
    public interface IHorizontalSet<T>
    {
        void Populate(List<T> itemList, int indexHorizontalSet, string publishedId, string setId, bool isSelected = false);
        int GetCurrentZoomableInstanceLineIndex();
        void ResetLineIndex();
        void Store();
        bool UpdateInspection();
        void DisableInspection();
        void OnToggleMouseOver();
        void OnToggleMouseExit();
        int GeVerticalCount();
        bool IsInspecting();
        void Select();
        void Inspect();
        void DisableToggle();
        string GetPublishedId();
        string GetSetId();
        void MouseOverCurrentZoomable();
    }
}
