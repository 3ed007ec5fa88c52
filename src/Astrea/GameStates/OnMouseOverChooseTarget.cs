/*
 * Hover feedback while choosing a target. Each frame it reads the first UI object under the mouse
 * and highlights its TargetInstance only when that target's TargetEnum is in targetUnits. The
 * target is remembered so the highlight can be cleared when the cursor leaves.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Astrea;
using UnityEngine.EventSystems;
using GalreNia;

namespace Astrea.GameStates{
[CreateAssetMenu(fileName = "OnMouseOverChooseTarget", menuName = "Data/Battle/Actions/OnMouseOver Choose Target")]

public class OnMouseOverChooseTarget : Action
{
   [Header("Targets")]
   [SerializeField] List<TargetEnum> targetUnits;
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
        // New highlights start only when nothing is remembered. Going directly from target A to
        // target B exits A in one frame and highlights B in the next.
        if(raycastResult!=null &&  previouslyRaycastResult == null)
        {
            if(!targetUnits.Contains(raycastResult.TargetEnum))
            {
          
                return;
            }
            raycastResult.OnMouseOver();
            previouslyRaycastResult=raycastResult;
        }
        if(previouslyRaycastResult != null &&  previouslyRaycastResult != raycastResult)
        {
            // An inactive remembered target keeps its place, and no exit is sent until it is
            // active again.
            if(previouslyRaycastResult.gameObject.activeInHierarchy)
            {
                
                previouslyRaycastResult.gameObject.GetComponent<TargetInstance>().OnMouseExit();
                previouslyRaycastResult=null;
            }
        }

    }
}
}
