using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Astrea.GameStates
{
    /// <summary>
    /// While an action is chosen with the mouse, hovering a unit shows its name: the unit's
    /// inspectable part under the cursor gets the hover, one unit at a time. MouseOverDetection
    /// leaves units out, so this is their hover.
    /// </summary>
    [CreateAssetMenu(fileName = "OnMouseOverChooseActionStateShowUnitName", menuName = "Data/Battle/Actions/OnMouseOver Choose Action State Show Unit Name")]
    public class OnMouseOverChooseActionStateShowUnitName : Action
    {
        /// <summary>
        /// Not serialized, so no stale hover is kept in the asset; OnReset clears it between
        /// battles.
        /// </summary>
        [System.NonSerialized] private TargetUnitZoomableInstance previouslyRaycastResult;

        public void OnReset()
        {
            previouslyRaycastResult = null;
        }

        public override void Execute(float d)
        {
            List<RaycastResult> raycastResults = GalreNia.MouseInputUtility.GetUIObjectsOverMouse();
            TargetUnitZoomableInstance raycastResult = null;
            if (raycastResults.Count > 0)
            {
                raycastResult = raycastResults.First().gameObject.GetComponentInParent<TargetUnitZoomableInstance>();
            }

            if (previouslyRaycastResult != null && previouslyRaycastResult != raycastResult)
            {
                previouslyRaycastResult.OnMouseExit();
                previouslyRaycastResult = null;
            }

            if (raycastResult != null && previouslyRaycastResult == null)
            {
                raycastResult.OnMouseOver();
                previouslyRaycastResult = raycastResult;
            }
        }

        /// <summary>
        /// The name is hidden when the state ends with a unit still hovered.
        /// </summary>
        public override void OnEndState()
        {
            if (previouslyRaycastResult != null)
            {
                previouslyRaycastResult.OnMouseExit();
                previouslyRaycastResult = null;
            }

            base.OnEndState();
        }
    }
}
