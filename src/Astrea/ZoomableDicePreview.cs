/*
 * Zoom and tooltip behaviour driven only by EventSystem pointer events and the joystick methods.
 * The Unity OnMouseOver and OnMouseExit messages are overridden to do nothing, while the pointer
 * and joystick entry points call the base implementations directly.
 */
using Astrea;

using UnityEngine;
using UnityEngine.EventSystems;

namespace Astrea
{
    public class ZoomableDicePreview : ZoomableInstance, IPointerEnterHandler, IPointerExitHandler
    {
        public override void OnMouseOver() { }

        public override void OnMouseExit() { }

        public void OnMouseOverJoystick()
        {
            base.OnMouseOver();
        }

        public void OnMouseExitJoystick()
        {
            base.OnMouseExit();
        }

        // IPointerEnterHandler
        public void OnPointerEnter(PointerEventData eventData)
        {
            base.OnMouseOver();
        }

        // IPointerExitHandler
        public void OnPointerExit(PointerEventData eventData)
        {
            base.OnMouseExit();
        }
    }
}
