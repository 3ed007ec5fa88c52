/*
 * Mouse handling for a choose-dice cast state. On entry it stores the current action instance in a
 * shared reference, raises the choose-dice state event and clears diceSelected. Each frame, until
 * a dice is chosen, clicking an eligible dice moves the action instance to the first dice target
 * cast space; once it arrives, the action is selected and the dice is dropped there. Clicking a
 * dice placement instead selects the action and puts the instance there directly. A hit that is
 * neither a dice nor a placement stops the instance following the mouse.
 */
using UnityEngine;
using System;
using Astrea;
using GalreNia;
using GalreNia.Variables;
using GalreNia.Events;
using Astrea.GameElements;

namespace Astrea.GameStates{
[CreateAssetMenu(fileName = "DiceTargetCastStateMouseAction", menuName = "Data/Battle/Actions/DiceTargetCastStateMouseAction")]

public class DiceTargetCastStateMouseAction : Action
{

    #region Exposed Fields
    [Header("References")]
    [SerializeField] private ActionInstanceReference actionInstanceReference;
    /// <summary>
    /// Holds the dice target cast spaces; only the first entry is used as the drop space.
    /// </summary>
    [SerializeField] DiceTargetCastSpaceInstancesReference diceTargetCastSpaceInstancesReference;

    /// <summary>
    /// Raised in both successful click paths, after a dice is accepted or a placement is hit.
    /// </summary>
    [SerializeField] private VoidEvent OnShowChooseDiceSlotCanvas;
    #endregion

    #region Properties
    /// <summary>
    /// Resolved on every access through the shared reference, so it reflects whatever instance was
    /// stored last, and it throws InvalidCastException if that action's dice logic is not
    /// DiceActionLogic_ChooseDice.
    /// </summary>
    DiceActionLogic_ChooseDice diceActionLogic_ChooseDice => ((DiceActionLogic_ChooseDice)actionInstanceReference.Value.ActionFace.BattleAction.DiceActionLogic);
    #endregion

    #region Fields
    /// <summary>
    /// Set once a dice is chosen; after that, clicks are ignored until OnStartState clears it. The
    /// dice placement path does not set it.
    /// </summary>
    bool diceSelected = false;
    #endregion

    #region Methods
    public override void OnStartState()
    {
        // The reference must be set before the next line, because the diceActionLogic_ChooseDice
        // property reads through it.
        ActionInstance action = BattleHandler.Instance.CurrentActionInstance;
        actionInstanceReference.SetValue(action);
        diceActionLogic_ChooseDice.OnChooseDiceStateEvent.Raise();
        diceSelected = false;
    }
    public override void Execute(float d)
    {
        inputManager.MouseInput((gameObject) =>
                    {
                        if (!diceSelected)
                        {
                            DiceInstance chosenDice = gameObject.GetComponentInParent<DiceInstance>();
                            if(chosenDice != null)
                            {
                                // The dice must be in one of the logic's allowed draggable states
                                // and must pass its own choose-dice condition. If either check
                                // fails, the click is ignored without stopping the mouse follow,
                                // and diceSelected stays false.
                                if(!chosenDice.CheckPointAndClickDraggableStates(diceActionLogic_ChooseDice.ChooseDicesState,true))
                                {
                                    return;
                                }
                                if(!chosenDice.ChooseDiceStateCheckCondition())
                                {
                                    return;
                                }
                                
                                OnShowChooseDiceSlotCanvas.Raise();

                                diceSelected = true;
                                ActionFace actionFace = actionInstance.ActionFace;

                                // Only the first registered cast space receives the chosen dice.
                                DiceTargetCastSpaceInstance diceTargetCastSpaceInstanceDropped = diceTargetCastSpaceInstancesReference.diceTargetCastSpaceInstances.First();
                                Debug.Log(actionInstance);
                                // The callback selects the action and drops the dice. It captures
                                // actionFace, the chosen dice and the cast space, so these stay
                                // usable after the current action instance is cleared below.
                                InputManager.Instance.MoveActionInstanceToDicePlacementCastAction( ()=>
                                {
                                    BattleActions.ChooseDiceAction chooseDiceAction = (BattleActions.ChooseDiceAction)actionFace.BattleAction;

                                    chooseDiceAction.ActionSelected(actionFace.ModifiedActionValue);
                                    
                                    diceTargetCastSpaceInstanceDropped.ActionDrop(chosenDice, false);
                                });
                                
                                // Once the move is handed off, the current action instance is
                                // cleared, the chosen dice gets the cast space's position, and the
                                // referenced action is marked as dropped on the cast space.
                                BattleHandler.Instance.SetCurrentActionInstance(null);
                                chosenDice.ChooseDiceStateFirstDiceChosen(diceTargetCastSpaceInstanceDropped.transform.position);
                                actionInstanceReference.Value.ActionDroppedOnBattleActionCastSpace();
    
                                return;
                            }

                            //DicePlacement to select the target of the action
                            DicePlacement dicePlacement = gameObject.GetComponentInChildren<DicePlacement>();

                            if(dicePlacement != null)
                            {
                                ActionFace actionFace = actionInstance.ActionFace;
                                actionInstanceReference.SetValue(actionInstance);

                                ((BattleActions.ChooseDiceAction)actionFace.BattleAction).ActionSelected(actionFace.ModifiedActionValue);
                                actionInstance.ActionDroppedOnBattleActionCastSpace();

                                // The input manager adjusts the position, and the flag tells it
                                // whether the action instance is a dice.
                                Vector3 dicePlacementPosition = InputManager.Instance.GetDiceOnTargetCastSpacePositionAdjustment(dicePlacement.transform.position, actionInstance is DiceInstance);

                                actionInstance.transform.position = dicePlacementPosition;
                                BattleHandler.Instance.SetCurrentActionInstance(null);
                                OnShowChooseDiceSlotCanvas.Raise();
                                return;
                            }

                            // Hits that are neither a dice nor a dice placement end here;
                            // ineligible dice returned earlier without stopping the mouse follow.
                            actionInstance.StopFollowingMouse();
                            Debug.Log("TARGETSELECTING: Not a target");
                            return;
                        }
                    return;
                    },noValidRaycastMouseInputAction, actionInstance != null);
    }

    /// <summary>
    /// Builds a new delegate on every access. With an action instance it stops that instance
    /// following the mouse; without one it only logs.
    /// </summary>
    System.Action noValidRaycastMouseInputAction => new System.Action(()=>
                    {
                        if(actionInstance != null)
                        {
                            actionInstance.StopFollowingMouse();
                            Debug.Log("NOT A DICE CAST TARGET SPACE");
                            return;
                        }

                        else
                        {
                            Debug.Log("No UI Object");
                        }
                    });
    #endregion
}
}
