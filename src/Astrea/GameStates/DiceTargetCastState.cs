/*
 * Casts a choose-dice action after its dice are chosen. It registers the action with the battle
 * handler and signals the start of casting. It then casts, runs any second action's drop logic
 * with no target, and signals completion.
 */
using System;
using Astrea.BattleActions;
using GalreNia.Variables;
using UnityEngine;


namespace Astrea.GameStates {
    [CreateAssetMenu(fileName = nameof(DiceTargetCastState), menuName = "Data/Battle/Game States/Dice Target Cast State")]
    public class DiceTargetCastState : GameState
    {
        [Header("Action Instance Reference")]
        [SerializeField] private ActionInstanceReference actionInstanceReference;

        public void ActionCasted() {
            ActionInstance actionInstance = actionInstanceReference.Value;

            var owner             = actionInstance.ActionOwner;
            ChooseDiceAction battleAction = actionInstance.ActionFace.BattleAction as ChooseDiceAction;

            ReferenceSingleton<BattleHandler>.Instance.SetCurrentActionInstance(actionInstance);
            ReferenceSingleton<BattleHandler>.Instance.BeforeActionCasted();

            // With the override flag set, ModifiedActionValue becomes the cast amount; otherwise
            // Cast is called with the owner only.
            if (battleAction.OverrideDiceToSelectAmount) {
                battleAction.CastAmount(actionInstance.ActionFace.ModifiedActionValue, owner);
            } else {
                battleAction.Cast(owner);
            }

            if (actionInstance.ActionFace.EnableSecondAction) {
                actionInstance.ActionFace.SecondBattleAction.DiceSecondActionLogic.OnDrop(actionInstance.ActionFace,
                    null, owner);
            }

            ReferenceSingleton<BattleHandler>.Instance.ActionCasted();
        }
    }
}
