/*
 * Cast-range hover feedback for actions without target selection. Each frame it asks the input
 * manager whether the action instance is in cast range. When that changes from out to in, it
 * highlights the instance, with a yellow outline for dice and the rune highlight otherwise, and it
 * undoes this on the change back. Subclasses extend OnMouseOver and OnMouseExit to also mark
 * targets.
 */
using DG.Tweening;
using UnityEngine;
using Astrea;
using UnityEngine.EventSystems;
using GalreNia;
using GalreNia.Events;
using Astrea.BattleActions;

namespace Astrea.GameStates{
[CreateAssetMenu(fileName = "OnMouseOverNoTargetSelectionAction", menuName = "Data/Battle/Actions/OnMouseOverNoTargetSelectionAction")]

public class OnMouseOverNoTargetSelectionAction : Action
{
    [System.NonSerialized] DicePlacement previouslyRaycastResult;

    #region Exposed Fields
    [Header("Events")]
    [SerializeField] VoidEvent OnSetTransitionOutlineLayerYellowHighlightColor;
    #endregion

    bool highlight = false;
    /// <summary>
    /// Carries state between frames, so enter and exit each fire once per transition rather than
    /// every frame.
    /// </summary>
    bool alreadyHighlighted = false;

    protected virtual void OnMouseOver()
    {
        if(actionInstance != null)
        {
            if(actionInstance is DiceInstance)
            {
                OnSetTransitionOutlineLayerYellowHighlightColor.Raise();
                return;
            }
            ((RuneInstance)actionInstance).HighlightRuneInstance();
        }
    }

    protected virtual void OnMouseExit()
    {
        if(actionInstance != null)
        {
            if(actionInstance is DiceInstance)
            {
                ((DiceInstance)actionInstance).UpdateTransitionOutlineLayer();
                return;
            }
            ((RuneInstance)actionInstance).RemoveHighlightRuneInstance();
        }
    }

    public void OnReset()
    {
        previouslyRaycastResult = null;
    }
    public override void Execute(float d)
    {
        // The returned raycast results are discarded; only the cast-range check below decides the
        // highlight.
        MouseInputUtility.GetUIObjectsOverMouse();
        highlight = inputManager.IsActionInstanceOnCastRange();
        
        // For example, the frame sequence out, in, in, out gives one OnMouseOver on the second
        // frame and one OnMouseExit on the fourth.
        if(highlight)
        {
            if(!alreadyHighlighted)
            {
                OnMouseOver();
                alreadyHighlighted = true;
            }
        }

        if(alreadyHighlighted && !highlight)
            {
                OnMouseExit();
                alreadyHighlighted = false;
            }
        
    }
}
}
