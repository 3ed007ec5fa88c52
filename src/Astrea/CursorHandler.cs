using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Shows or hides the system mouse cursor.
    /// </summary>
    public class CursorHandler : ReferenceSingleton<CursorHandler>
    {
        public void ToggleCursor(bool value)
        {
            Cursor.visible = value;
        }
    }
}
