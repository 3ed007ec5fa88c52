/*
 * Hover feedback for area casts. Besides the base highlight on the action instance, it highlights
 * every action target when the instance enters cast range and clears them when it leaves.
 */
using DG.Tweening;
using UnityEngine;
using Astrea;
using UnityEngine.EventSystems;
using GalreNia;

namespace Astrea.GameStates{
[CreateAssetMenu(fileName = "OnMouseOverMultipleTargetsCastAction", menuName = "Data/Battle/Actions/OnMouseOverMultipleTargetsCastAction")]

public class OnMouseOverMultipleTargetsCastAction : OnMouseOverNoTargetSelectionAction
{
   

    protected override void OnMouseOver()
    {
        base.OnMouseOver();
        for(int i = 0; i < actionTargets.Count;i++)   
        {
            // Each target needs a TargetInstance child.
            actionTargets[i].GetComponentInChildren<TargetInstance>().OnMouseOver();
        }
    }

    protected override void OnMouseExit()
    {
        base.OnMouseExit();
        for(int i = 0; i < actionTargets.Count;i++)   
        {
            actionTargets[i].GetComponentInChildren<TargetInstance>().OnMouseExit();
        }
    }
}
}
