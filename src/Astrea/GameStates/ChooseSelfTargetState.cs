/*
 * Game state asset that shows the dice placement image on the owner of the current action instance
 * while the state is active, and hides it when the state ends.
 */
using UnityEngine;

namespace Astrea.GameStates{
    [CreateAssetMenu(fileName = "ChooseSelfTargetState", menuName = "Data/Battle/Game States/Choose Self Target State")]
    public class ChooseSelfTargetState : GameState
    {
        public override void OnStartState()
        {
            base.OnStartState();
            // Finds the DicePlacement among the owner's children, so the owner must have one;
            // OnEndState turns the same image off.
            BattleHandler.Instance.CurrentActionInstance.ActionOwner.GetComponentInChildren<DicePlacement>().ToggleDicePlacementImage(true);
        }

        public override void OnEndState()
        {
            base.OnEndState();
            BattleHandler.Instance.CurrentActionInstance.ActionOwner.GetComponentInChildren<DicePlacement>().ToggleDicePlacementImage(false);
        }
    }
}
