/*
 * Cast helpers shared by states where the player picks no target. Each helper builds two
 * callbacks, one passing the action face's modified value and one not, and gives them to the
 * inherited CastAction. AllTargetsCastAction uses the area casts on every action target and then
 * clicks each one. NoTargetCastAction casts with no target, and RandomTargetCastAction casts on
 * the first action target.
 */
using UnityEngine;

namespace Astrea.GameStates{
    public class NoTargetSelectionCastStateAction : BattleActionCastStatesAction
    {
        protected void AllTargetsCastAction()
        {
            ActionFace actionFace = actionInstance.ActionFace;
				var battleAction = actionFace.BattleAction;
					CastAction(
					source => 
					{
						actionFace.BattleAction.AreaCastTargetAmount(actionTargets, actionFace.ModifiedActionValue, source);
					},
					source => 
					{
						actionFace.BattleAction.AreaCastTarget(actionTargets, source);
					}
					,null);
				// Each target needs a TargetInstance child to receive the click.
				foreach(var target in actionTargets) {
					target.GetComponentInChildren<TargetInstance>().OnClick();
				}
        }

		protected void NoTargetCastAction()
        {
            ActionFace actionFace = actionInstance.ActionFace;
				var battleAction = actionFace.BattleAction;
					CastAction(
					source => 
					{
						actionFace.BattleAction.CastAmount(actionFace.ModifiedActionValue, source);
					},
					source => 
					{
						actionFace.BattleAction.Cast(source);
					}
					,null);
        }

        protected void RandomTargetCastAction()
        {
            ActionFace actionFace = actionInstance.ActionFace;
				var battleAction = actionFace.BattleAction;
            // When there is at least one target, only the first entry is cast on and clicked, and
            // the method returns.
            if(actionTargets.Count > 0)
            {
                GameObject targetGameObject = actionTargets.First();
                CastAction(
                source => 
                {
                actionFace.BattleAction.CastTargetAmount(targetGameObject, actionFace.ModifiedActionValue, source);
                },
                source => 
                {
                actionFace.BattleAction.CastTarget(targetGameObject, source);
                }
                ,targetGameObject);
                targetGameObject.GetComponentInChildren<TargetInstance>().OnClick();
                return;
            }
            // With an empty target list nothing is cast: ActionCasted runs and the state manager
            // switches back to the choose-action state.
            ActionCasted();
            GameStateManager.Instance.SetChooseActionState();
        }
    }
}
