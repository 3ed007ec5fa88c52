/*
 * Joystick entry into a choose-dice cast; all the work happens on state start, and Execute is
 * empty. It clears the hover look of the action instance, stores the instance in a shared
 * reference and starts the follow animation for dice. It then asks the input manager to move the
 * instance to the dice placement, with a callback that selects the choose-dice action and raises
 * its choose-dice event.
 */
using UnityEngine;
using Astrea;
using DG.Tweening;
using GalreNia;
using GalreNia.Variables;
using Astrea.GameStates;
using Astrea.BattleActions;
using Astrea.GameElements;

namespace Astrea.GameStates{
[CreateAssetMenu(fileName = "DiceTargetCastStateJoystickAction", menuName = "Data/Battle/Actions/DiceTargetCastStateJoystickAction")]

public class DiceTargetCastStateJoystickAction : Action
{
    
    [SerializeField] private ActionInstanceReference actionInstanceReference;
    public override void OnStartState()
    {
        base.OnStartState();
        actionInstance.OnMouseExit();
        ActionFace actionFace = actionInstance.ActionFace;
        // The reference keeps the instance reachable after the current action instance is set to
        // null below; the callback reads the dice logic through it.
        actionInstanceReference.SetValue(actionInstance);
        if(actionInstance is DiceInstance)
            ((DiceInstance)actionInstance).DiceMovement.StartFollowingMouseRotationAnimation();

        
        // Both casts in the callback assume the battle action is a ChooseDiceAction whose dice
        // logic is DiceActionLogic_ChooseDice; any other type throws InvalidCastException.
        InputManager.Instance.MoveActionInstanceToDicePlacementCastAction(
                ()=>
            {
                ((ChooseDiceAction)actionFace.BattleAction).ActionSelected(actionFace.ModifiedActionValue);
                ((DiceActionLogic_ChooseDice)actionInstanceReference.Value.ActionFace.BattleAction.DiceActionLogic).OnChooseDiceStateEvent.Raise();
            }
            );

        actionInstance.ActionDroppedOnBattleActionCastSpace();
        BattleHandler.Instance.SetCurrentActionInstance(null);
    }
    
    public override void Execute(float d){
      
    }
}
}
