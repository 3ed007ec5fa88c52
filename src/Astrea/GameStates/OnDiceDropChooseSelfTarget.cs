/*
 * Handles the drop of an action instance whose action may only target its own owner. On left mouse
 * release it takes the first UI object under the cursor. If that object is the owner's
 * TargetInstance, it casts on the owner's CorruptionStats object with the modified value, runs the
 * second action's drop logic if enabled, clicks the target and finishes the cast. Other hits stop
 * the instance following the mouse, except a TargetInstance on a different object, which is
 * ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using Astrea;
using UnityEngine.EventSystems;
using GalreNia;

namespace Astrea.GameStates{
[CreateAssetMenu(fileName = "OnDiceDropChooseSelfTarget", menuName = "Data/Battle/Actions/OnDiceDrop Choose Self Target")]

public class OnDiceDropChooseSelfTarget : Action
{
    public override void Execute(float d)
    {
        if(Input.GetMouseButtonUp(0))
        {
        
            if(actionInstance == null){
                return;
            }
                List<RaycastResult> raycastResults = MouseInputUtility.GetUIObjectsOverMouse();
                if(raycastResults.Count > 0){
                    // Only the first raycast result counts.
                    RaycastResult chosenRaycastHit = raycastResults.First();
                    TargetInstance target = chosenRaycastHit.gameObject.GetComponent<TargetInstance>();
                    if(target != null)
                    {
                        GameObject targetGameObject = actionInstance.ActionOwner;
                        // The hit must be the owner object itself. A TargetInstance anywhere else
                        // falls through to the return below without stopping the mouse follow.
                        if(targetGameObject == target.gameObject)
                        {
                            // BeforeActionCasted and ActionCasted bracket the cast.
                            BeforeActionCasted();
                            // CorruptionStats is looked up above the hit; that object becomes the
                            // cast target, with the owner passed as source.
                            CorruptionStats targetCorruptionStats = chosenRaycastHit.gameObject.GetComponentInParent<CorruptionStats>();
                            ActionFace actionFace = actionInstance.ActionFace;
                            actionFace.BattleAction.CastTargetAmount(targetCorruptionStats.gameObject, actionFace.ModifiedActionValue, targetGameObject);
                            if(actionFace.EnableSecondAction)
                            {
                                actionFace.SecondBattleAction.DiceSecondActionLogic.OnDrop(actionFace, targetCorruptionStats.gameObject, targetGameObject);
                            }
                            target.OnClick();
                            ActionCasted();
                            return;
                        }
                    }    

                    else{
                        actionInstance.StopFollowingMouse();
                        Debug.Log("TARGETSELECTING: Not a target");
                        return;
                    }
                    return;
                }
                actionInstance.StopFollowingMouse();
                Debug.Log("TARGETSELECTING: Not a target");
                return;

        }
    }
}
}
