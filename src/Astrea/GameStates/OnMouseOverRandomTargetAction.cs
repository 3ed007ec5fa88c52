/*
 * Hover feedback for random-target casts. Along with the base highlight on the action instance, it
 * shows a question mark on the dice placement of every highlight target while the instance is in
 * cast range, and hides them when it leaves.
 */
using DG.Tweening;
using UnityEngine;
using Astrea;
using UnityEngine.EventSystems;
using GalreNia;

namespace Astrea.GameStates{
[CreateAssetMenu(fileName = "OnMouseOverRandomTargetAction", menuName = "Data/Battle/Actions/OnMouseOverRandomTargetAction")]

public class OnMouseOverRandomTargetAction : OnMouseOverNoTargetSelectionAction
{
   
    protected override void OnMouseOver()
    {
        base.OnMouseOver();
        for(int i = 0; i < actionHighlightTargets.Count;i++)   
        {
            // Uses actionHighlightTargets, not actionTargets; each entry needs a DicePlacement
            // child.
            actionHighlightTargets[i].GetComponentInChildren<DicePlacement>().ToggleQuestionMark(true);
        }
    }

    protected override void OnMouseExit()
    {
        base.OnMouseExit();
        for(int i = 0; i < actionHighlightTargets.Count;i++)   
        {
            actionHighlightTargets[i].GetComponentInChildren<DicePlacement>().ToggleQuestionMark(false);
        }
    }
}
}
