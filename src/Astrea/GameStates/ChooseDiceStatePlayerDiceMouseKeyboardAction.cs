/*
 * Runs no logic of its own: every Execute call forwards to the player dice manager's
 * CheckShortcutInputDiceStartFollowingMouse, so this asset only adds that check to a game state's
 * actions.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using GalreNia.Events;
using GalreNia.Variables;

using DG.Tweening;


namespace Astrea.GameStates {
    [CreateAssetMenu(fileName = nameof(ChooseDiceStatePlayerDiceMouseKeyboardAction),
        menuName               = "Data/Battle/Actions/ChooseDiceStatePlayerDiceMouseKeyboard Action")]
    public class ChooseDiceStatePlayerDiceMouseKeyboardAction : Astrea.GameStates.Action {
        public override void Execute(float d) {
            ReferenceSingleton<PlayerDiceManager>.Instance.CheckShortcutInputDiceStartFollowingMouse();
        }
    }
}
