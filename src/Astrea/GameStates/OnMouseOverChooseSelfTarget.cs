/*
 * Hover feedback for self-targeted actions. Each frame it reads the first UI object under the
 * mouse and highlights its TargetInstance only if the CorruptionStats above it is the action
 * owner. The highlighted target is remembered in previouslyRaycastResult, so the highlight can be
 * removed once the cursor moves off.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Astrea;
using UnityEngine.EventSystems;
using GalreNia;

namespace Astrea.GameStates{
[CreateAssetMenu(fileName = "OnMouseOverChooseSelfTarget", menuName = "Data/Battle/Actions/OnMouseOver Choose Self Target")]

public class OnMouseOverChooseSelfTarget : Action
{
   /// <summary>
   /// Not serialized by Unity, so it is not stored with the asset; OnReset clears it.
   /// </summary>
   [System.NonSerialized] TargetInstance previouslyRaycastResult;

    public void OnReset()
    {
        previouslyRaycastResult = null;
    }
    public override void Execute(float d)
    {
        List<RaycastResult> raycastResults = MouseInputUtility.GetUIObjectsOverMouse();
        TargetInstance raycastResult = null;
        if(raycastResults.Count > 0)
        {
            RaycastResult chosenRaycastHit = raycastResults.First();
            raycastResult = chosenRaycastHit.gameObject.GetComponent<TargetInstance>();
        }
        // A new highlight starts only when nothing is remembered. Moving straight from target A to
        // target B therefore takes two frames: the first exits A and clears the field, the second
        // highlights B.
        if(raycastResult!=null &&  previouslyRaycastResult == null)
        {
            GameObject associatedGameObject = raycastResult.GetComponentInParent<CorruptionStats>().gameObject;
            if(actionInstance.ActionOwner != associatedGameObject)
            {
                return;
            }
            raycastResult.OnMouseOver();
            previouslyRaycastResult=raycastResult;
        }
        if(previouslyRaycastResult != null &&  previouslyRaycastResult != raycastResult)
        {
            // If the remembered target is inactive, it stays remembered and no exit is sent until
            // it becomes active in the hierarchy again.
            if(previouslyRaycastResult.gameObject.activeInHierarchy)
            {
                previouslyRaycastResult.gameObject.GetComponent<TargetInstance>().OnMouseExit();
                previouslyRaycastResult=null;
            }
        }

    }
}
}
