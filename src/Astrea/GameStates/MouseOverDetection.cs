/*
 * Tracks which ZoomableInstance is under the pointer, using the first UI raycast hit. It calls
 * OnMouseOver when hovering starts and OnMouseExit when the hit changes or disappears. Target unit
 * instances never get a hover call from here.
 */
using System.Collections.Generic;
using GalreNia.Variables;
using UnityEngine;


namespace Astrea.GameStates {
    [CreateAssetMenu(menuName = "Data/Battle/Actions/MouseOverDetection")]
    public class MouseOverDetection : Astrea.GameStates.Action
    {
        [System.NonSerialized]private ZoomableInstance previouslyRaycastResult;

        /// <summary>
        /// Tracking is cleared without calling OnMouseExit.
        /// </summary>
        public void OnReset() {
            previouslyRaycastResult = null;
        }

        public override void Execute(float d) {
            List<UnityEngine.EventSystems.RaycastResult> uiObjectsOverMouse = GalreNia.MouseInputUtility.GetUIObjectsOverMouse();
            ZoomableInstance newRaycastResult = null;
            if (uiObjectsOverMouse.Count > 0) {
                newRaycastResult = uiObjectsOverMouse.First().gameObject.GetComponentInParent<ZoomableInstance>();
            }

            // Hover starts only when nothing is tracked. Moving straight from A to B therefore
            // exits A on one call and enters B on the next.
            if (newRaycastResult != null && previouslyRaycastResult == null && !(newRaycastResult is TargetUnitZoomableInstance)) {
                newRaycastResult.OnMouseOver();
                previouslyRaycastResult = newRaycastResult;
            }

            if (previouslyRaycastResult != null && previouslyRaycastResult != newRaycastResult) {
                previouslyRaycastResult.OnMouseExit();
                previouslyRaycastResult             = null;
            }
        }
    }
}
