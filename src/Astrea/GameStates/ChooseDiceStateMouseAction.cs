/*
 * Handles mouse clicks while dice are being chosen. With no dice held, clicking a dice other than
 * the one that opened the state makes it follow the mouse. With a dice held, clicking a dice
 * target cast space drops it there and clears the battle handler's current action. Clicking
 * anything else stops the follow.
 */
using Astrea.BattleActions;
using System;

using UnityEngine;
using UnityEngine.EventSystems;

using GalreNia.Events;
using GalreNia.Variables;

using DG.Tweening;

namespace Astrea.GameStates {
    [CreateAssetMenu(fileName = nameof(ChooseDiceStateMouseAction), menuName = "Data/Battle/Actions/" + nameof(ChooseDiceStateMouseAction))]
    public class ChooseDiceStateMouseAction : Astrea.GameStates.Action {
        [Header("Action Instance Reference")]
        [SerializeField] private ActionInstanceReference actionInstanceReference;

        public override void Execute(float d) {
            inputManager.MouseInput((gameObject) => {
                if (actionInstance == null) {
                    ActionInstance dice = gameObject.GetComponentInParent<ActionInstance>();
                    // This comparison keeps the starting dice from being picked up.
                    if (dice != null && actionInstanceReference.Value != dice) {
                        dice.StartFollowingMouse();
                    }
                } else {
                    DiceTargetCastSpaceInstance diceTargetCastSpaceInstance =
                        gameObject.GetComponentInParent<DiceTargetCastSpaceInstance>();
                    if (diceTargetCastSpaceInstance != null && actionInstance != null) {
                        diceTargetCastSpaceInstance.ActionDrop(actionInstance as DiceInstance, true);
                        ReferenceSingleton<BattleHandler>.Instance.SetCurrentActionInstance(null);
                    } else {
                        actionInstance.StopFollowingMouse();
                        Debug.Log("NOT A DICE CAST TARGET SPACE");
                    }
                }
            }, noValidRaycastMouseInputAction, true);
        }

        /// <summary>
        /// Hides the inherited handler of the same name, so Execute passes this version, which also
        /// logs when nothing is held.
        /// </summary>
        private System.Action noValidRaycastMouseInputAction => () => {
            if (actionInstance != null) {
                actionInstance.StopFollowingMouse();
                Debug.Log("NOT A DICE CAST TARGET SPACE");
            } else {
                Debug.Log("No UI Object");
            }
        };
    }
}
