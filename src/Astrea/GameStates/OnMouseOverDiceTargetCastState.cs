/*
 * Hover feedback during the choose-dice cast state. Each frame it checks the first UI object under
 * the mouse. The hover counts as valid if that object is a dice whose choose-dice action accepts
 * it and whose state allows dragging, or if a dice placement sits among its children. Entering a
 * valid hover highlights the action instance being cast, and leaving removes the highlight.
 * previouslyRaycastResult holds the hovered object and is cleared on state start.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Astrea;
using UnityEngine.EventSystems;
using GalreNia;
using GalreNia.Events;
using Astrea.GameStates;
using Astrea.BattleActions;
using Astrea.GameElements;

namespace Astrea.GameStates{
[CreateAssetMenu(fileName = "OnMouseOverDiceTargetCastState", menuName = "Data/Battle/Actions/OnMouseOverDiceTargetCastState")]

public class OnMouseOverDiceTargetCastState : Action
{
    #region Exposed Fields
    [Header("Events")]
    [SerializeField] VoidEvent OnSetTransitionOutlineLayerYellowHighlightColor;
    #endregion

    #region Fields
    /// <summary>
    /// Holds the dice or placement object currently treated as hovered.
    /// </summary>
    [System.NonSerialized] GameObject previouslyRaycastResult;
    #endregion

    #region Methods
    public void OnReset()
    {
        previouslyRaycastResult = null;
    }
    public override void OnStartState()
    {
        base.OnStartState();
        OnReset();
    }
    public override void Execute(float d)
    {
        List<RaycastResult> raycastResults = MouseInputUtility.GetUIObjectsOverMouse();
        GameObject raycastResult = null;
        if(raycastResults.Count > 0)
        {
        
            RaycastResult chosenRaycastHit = raycastResults.First();
            DiceInstance chosenDice = chosenRaycastHit.gameObject.GetComponentInParent<DiceInstance>();
            if(chosenDice != null)
            {
                // Reads the action through the dice's own reference, and throws
                // InvalidCastException if that action or its dice logic is not of the choose-dice
                // types.
                BattleActions.ChooseDiceAction chooseDiceAction = (BattleActions.ChooseDiceAction)chosenDice.ChooseDiceActionInstanceReference.Value.ActionFace.BattleAction;
                DiceActionLogic_ChooseDice diceActionLogic_ChooseDice = (DiceActionLogic_ChooseDice)chooseDiceAction.DiceActionLogic;
                if(chooseDiceAction.CheckCondition(chosenDice)&&chosenDice.CheckPointAndClickDraggableStates(diceActionLogic_ChooseDice.ChooseDicesState))
                {
                    raycastResult = chosenDice.gameObject;
                }
            }
            // Checked even after a dice match, so a placement found among the hit's children
            // replaces the dice as the hovered object.
            DicePlacement dicePlacement = chosenRaycastHit.gameObject.GetComponentInChildren<DicePlacement>();
            if(dicePlacement != null)
            {
                raycastResult = dicePlacement.gameObject;
            }
        }
        
        // Moving directly between two valid objects runs exit in one frame and enter in the next,
        // because the new object is only picked up once the old one has been cleared.
        if(raycastResult!=null &&  previouslyRaycastResult == null)
        {
            OnMouseOver();
            previouslyRaycastResult=raycastResult;
        }
        if(previouslyRaycastResult != null &&  previouslyRaycastResult != raycastResult)
        {
            OnMouseExit();
            previouslyRaycastResult=null;
        }

    }

    /// <summary>
    /// The highlight goes on the action instance being cast, not on the hovered object. A dice
    /// raises the yellow outline event; anything else is treated as a RuneInstance.
    /// </summary>
    void OnMouseOver()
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

    /// <summary>
    /// Mirrors OnMouseOver: a dice recomputes its outline layer instead of receiving an explicit
    /// unhighlight.
    /// </summary>
    void OnMouseExit()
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
    #endregion
}
}
