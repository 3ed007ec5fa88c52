using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalreNia
{
    public static class MouseInputUtility
    {
        /// <summary>
        /// UI objects under the mouse pointer, topmost first, as the current EventSystem's raycast
        /// reports them. Empty when there is no EventSystem.
        /// </summary>
        public static List<RaycastResult> GetUIObjectsOverMouse()
        {
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem eventSystem = EventSystem.current;

            if (eventSystem == null)
            {
                return results;
            }

            PointerEventData pointerEventData = new PointerEventData(eventSystem);
            pointerEventData.position = Input.mousePosition;
            eventSystem.RaycastAll(pointerEventData, results);
            return results;
        }
    }
}
