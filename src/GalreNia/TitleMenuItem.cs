using Astrea;
using UnityEngine;

namespace GalreNia
{
    /// <summary>
    /// An entry of the title menu: hovering it zooms it and brings the menu cursor onto it.
    /// </summary>
    public class TitleMenuItem : ZoomableInstance
    {
        [Header("Cursor")]
        [SerializeField] private TitleMenuCursor cursor;

        public override void OnMouseOver()
        {
            base.OnMouseOver();

            if (cursor)
            {
                cursor.MoveToItem(this);
            }
        }
    }
}
