/*
 * Specialises the player for Unity components. It adds inspector buttons that fill the target list
 * from this object's own component or the ones under it, and redeclares Play and PlayReverse only
 * to label their buttons.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class ComponentFXPlayer<TComponent, TVFX> : BaseFXPlayer<TComponent, TVFX>
    where TComponent : Component where TVFX : AbstractReversibleMotionFX<TComponent>
{
    [Button(text: "Play")]
    public override void Play()
    {
        base.Play();
    }

    [Button(text: "Play Reverse")]
    public override void PlayReverse()
    {
        base.PlayReverse();
    }

    [Button(text: "Add self as target")]
    protected void AddSelfAsTarget()
    {
        NullCheckTargets();
        var temp = GetComponent<TComponent>();

        // GetComponent yields a null-equivalent when the component is absent, and then the list is
        // left as it was.
        if (temp)
        {
            // A new list replaces targets.
            var tempList = new List<TComponent>(targets);
            tempList.Add(temp);
            targets = tempList;
        }
    }

    [Button(text: "Add children as targets")]
    protected void AddChildrenAsTarget()
    {
        NullCheckTargets();
        // GetComponentsInChildren includes this object itself, so pressing both buttons can list
        // it twice; the duplicate-removal button clears that.
        var tempArr = GetComponentsInChildren<TComponent>();

        if (tempArr != null && tempArr.Length > 0)
        {
            var tempList = new List<TComponent>(targets);
            tempList.AddRange(tempArr);
            targets = tempList;
        }
    }
}
