/*
 * Handles right-clicks for the dice preview, in priority order. A hand dice following the mouse
 * stops following. Next, a rune following the mouse stops and loses its highlight. Next, a dice
 * under the pointer opens its preview and records its owner for the tooltip. Otherwise an open
 * preview closes. A left click also closes an open preview, and other actions can close it through
 * TryTurnOffDicePreview.
 */
using System.Collections.Generic;
using Astrea.BattleActions;
using Astrea.GameStates;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.EventSystems;


namespace Astrea.GameStates {
    [CreateAssetMenu(fileName = nameof(OnMouseRightClickPreviewDice), menuName = "Data/Battle/Actions/OnMouseRightClick Preview Dice")]
    public class OnMouseRightClickPreviewDice : Astrea.GameStates.Action
    {
        [Header("Events")]
        [SerializeField] private DiceEvent OnShowDicePreview;
        [SerializeField] private VoidEvent OnHideDicePreview;

        [Header("Tooltip")]
        [SerializeField] private GameObjectReference actionDescriptionActionOwnerReference;

        [System.NonSerialized] private bool  dicePreviewOn = false;

        public override void Execute(float d) {
            if (Input.GetMouseButtonDown(1)) {
                List<DiceInstance> diceInstances = ReferenceSingleton<PlayerDiceManager>.Instance.PlayerDiceHolder.handDices;
                // Only the first following dice is released, and the call ends there, so no
                // preview opens on the same click.
                for (int i = 0; i < diceInstances.Count; i++) {
                    if (diceInstances[i].IsFollowingMouse()) {
                        diceInstances[i].StopFollowingMouse();
                        diceInstances[i].UpdateTransitionOutlineLayer();
                        return;
                    }
                }

                // Null entries are dropped before the scan, so IsFollowingMouse is never called on
                // a missing rune.
                List<RuneInstance> allRunes = inputManager.RunesPanelInitializer.RuneInstances.Duplicate();
                allRunes.RemoveNullObjects();

                for (int i = 0; i < allRunes.Count; i++) {
                    if (allRunes[i].IsFollowingMouse()) {
                        allRunes[i].StopFollowingMouse();
                        allRunes[i].RemoveHighlightRuneInstance();
                        return;
                    }
                }

                // Only the topmost UI hit is checked, and its parents are searched for a
                // DiceInstance.
                List<RaycastResult> uIObjectsOverMouse = GalreNia.MouseInputUtility.GetUIObjectsOverMouse();
                if (uIObjectsOverMouse.Count > 0) {
                    RaycastResult raycastResult = uIObjectsOverMouse.First();
                    DiceInstance uIElement      = raycastResult.gameObject.GetComponentInParent<DiceInstance>();

                    if (uIElement != null) {
                        actionDescriptionActionOwnerReference.Set(uIElement.ActionOwner);
                        OnShowDicePreview.Raise(uIElement.Dice);
                        dicePreviewOn = true;
                        return;
                    }
                }

                // A right-click on anything that is not a dice closes the preview.
                if (dicePreviewOn) {
                    TurnOffDicePreview();
                }
            }

            // This check is skipped on a frame where the right-click branch returned early, such
            // as the frame that just opened the preview.
            if (Input.GetMouseButtonDown(0) && dicePreviewOn) {
                TurnOffDicePreview();
            }
        }

        private void TurnOffDicePreview() {
            actionDescriptionActionOwnerReference.Set(null);
            dicePreviewOn = false;
            OnHideDicePreview.Raise();
        }

        public void TryTurnOffDicePreview() {
            if (dicePreviewOn) {
                TurnOffDicePreview();
            }
        }
    }
}
