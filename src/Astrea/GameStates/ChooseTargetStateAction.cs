/*
 * Shared base for states where a target is chosen. Input-specific subclasses pass a chosen
 * TargetInstance to TargetSelected. TargetSelected resolves the object to act on, checks the
 * action's condition, gives two cast callbacks to the inherited CastAction, and then sends the
 * click to the target. Execute does nothing here; subclasses drive the per-frame work.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.GameStates{
    public class ChooseTargetStateAction : BattleActionCastStatesAction
    {
        #region Exposed Fields
        [Header("Targets")]
        [SerializeField] protected List<TargetEnum> targetUnits;
        #endregion


        #region Methods
        public override void Execute(float d)
        {
        }

        protected void TargetSelected(TargetInstance target)
        {
            ActionFace actionFace = actionInstance.ActionFace;

            GameObject targetGameObject = target.gameObject;
                            // When the target sits under a CorruptionStats object, that parent
                            // becomes the object cast on, and the action's condition is tested
                            // against it with the modified value. If the test fails, the action
                            // instance stops following the mouse and nothing is cast. Targets
                            // without a CorruptionStats parent skip the check and are cast on
                            // directly.
                            CorruptionStats corruptionStats = target.GetComponentInParent<CorruptionStats>();
                            if(corruptionStats!=null)
                            {
                                targetGameObject = corruptionStats.gameObject;
                                if(!actionFace.BattleAction.CheckCondition(targetGameObject, actionFace.ModifiedActionValue)){
                                    actionInstance.StopFollowingMouse();
                                    return;
                                }
                            }
                            // The two callbacks differ only in whether the face's modified value
                            // is passed along with the target and source.
                            CastAction(
                            source => 
                            {
                                actionFace.BattleAction.CastTargetAmount(targetGameObject, actionFace.ModifiedActionValue, source);
                            },
                            source => 
                            {
                                actionFace.BattleAction.CastTarget(targetGameObject, source);
                            },
                            targetGameObject
                            );

                target.OnClick();
        }
        #endregion
    }
}
