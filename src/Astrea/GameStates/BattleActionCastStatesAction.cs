/*
 * Gives battle action states one cast sequence: the before-cast notification, then either the
 * valued or the no-value callback (each gets the action's owner), then any second action's drop
 * logic with the optional target, and last the cast notification. It also supplies a mouse-raycast
 * failure handler and a check that a current action instance exists.
 */
using System;

using UnityEngine;

namespace Astrea.GameStates {
    public class BattleActionCastStatesAction : Astrea.GameStates.Action
    {
        public override void Execute(float d) {
        }

        protected void CastAction(Action<GameObject> castAction, Action<GameObject> nonValueCastAction, GameObject target = null) {
            var actionFace = actionInstance.ActionFace;
            var owner      = actionInstance.ActionOwner;
            BeforeActionCasted();
            // EffectsValues.NO_VALUE picks the callback for faces that carry no value.
            if (actionFace.ActionValue == EffectsValues.NO_VALUE) {
                nonValueCastAction.Invoke(owner);
            } else {
                castAction.Invoke(owner);
            }

            if (actionFace.EnableSecondAction) {
                actionFace.SecondBattleAction.DiceSecondActionLogic.OnDrop(actionFace, target, owner);
            }

            ActionCasted();
        }

        protected System.Action noValidRaycastMouseInputAction => () => {
                                                               actionInstance.StopFollowingMouse();
                                                               Debug.Log("TARGETSELECTING: Invalid Target");
                                                           };

        protected bool beforeRaycastCheck => actionInstance != null;
    }
}
