/*
 * Drives joystick navigation while the player picks dice to place on the dice target cast spaces.
 * On entry it builds the input manager's rows for one of three modes, keeps a snapshot of the hand
 * row and the companion/enemy row in their first order, and inserts an empty row that collects
 * dice as they land on slots. Selecting a dice that is not on a slot moves it into the leftmost
 * empty slot and into that row. Selecting one that is already on a slot sends it back to the index
 * the snapshot gives. freezeInput blocks input from each selection until it fails or its animation
 * completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.EventSystems;

using GalreNia.Events;
using GalreNia.Variables;

using DG.Tweening;

using GameList = System.Collections.Generic.List<Astrea.ZoomableInstance>;

namespace Astrea.GameStates {
    [CreateAssetMenu(fileName = nameof(ChooseDiceStateJoystickAction),
        menuName               = "Data/Battle/Actions/" + nameof(ChooseDiceStateJoystickAction))]
    public class ChooseDiceStateJoystickAction : Astrea.GameStates.Action {
        /// <summary>
        /// The mode fixes the row layout that the index helpers below expect: PlayerHandDice gives
        /// [hand, cast], OnlyEnemyDice gives [cast, enemies], and AllDice gives [hand, cast,
        /// companions/enemies], or [cast, companions/enemies] when no other hand dice exist.
        /// </summary>
        [Header("Choose Dice State Enum")]
        [SerializeField] private ChooseDiceStateEnum chooseDiceStateEnum;

        [Header("Reference")]
        [SerializeField] private ActionInstanceReference        actionInstanceReference;
        [SerializeField] private DiceTargetCastSpaceInstancesReference diceTargetCastSpaceInstancesReference;

        [Header("Event")]
        [SerializeField] private VoidEvent OnCancelActionButtonPressedJoystick;
        [SerializeField] private VoidEvent OnCastActionButtonPressedJoystick;
        [SerializeField] private VoidEvent OnShowChooseDiceSlotCanvas;
        [SerializeField] private VoidEvent OnMovedToDiceInstanceChooseDiceState;

        /// <summary>
        /// These snapshots are assigned only in OnStartState and are read only to recover a
        /// returned dice's original horizontal position.
        /// </summary>
        private List<ZoomableInstance>          enemiesAndCompanionOriginalHorizontalZoomableList = new List<ZoomableInstance>();
        private List<ZoomableInstance>          playerOriginalHorizontalZoomableList              = new List<ZoomableInstance>();
        private List<DiceTargetCastSpaceInstance> diceTargetCastSpaceInstances => diceTargetCastSpaceInstancesReference.diceTargetCastSpaceInstances;
        /// <summary>
        /// Set when a select press starts a placement or a return. It is cleared on every abort
        /// path and in each completion callback, so a path that skips the clear leaves joystick
        /// input stuck.
        /// </summary>
        private bool                             freezeInput = false;

        public override void OnStartState() {
            OnShowChooseDiceSlotCanvas.Raise();

            base.OnStartState();

            if (chooseDiceStateEnum == ChooseDiceStateEnum.AllDice) {
                // This is a provisional index. AddDiceOnHandToVerticalList replaces it when a hand
                // row is built.
                inputManager.SetVerticalIndex(1);
                int verticalIndex = 0;
                int diceTargetCastSpaceVerticalIndex = 0;

                // A hand row is built only if the hand holds a dice other than the starting one.
                // If the hand is empty, or holds just the starting dice, hasDiceOnHand stays false
                // and both indices stay 0.
                int allDicesCount = ReferenceSingleton<PlayerDiceManager>.Instance.GetAllDicesFromHand().Count;
                List<DiceInstance> dicesOnHand = ReferenceSingleton<PlayerDiceManager>.Instance.GetAllDicesFromHand();

                bool hasDiceOnHand = false;
                if (allDicesCount == 1) {
                    if (dicesOnHand.First() != actionInstanceReference.Value) {
                        hasDiceOnHand    = true;
                        verticalIndex    = 1;
                        diceTargetCastSpaceVerticalIndex = 1;
                        AddDiceOnHandToVerticalList();
                    } else {
                        hasDiceOnHand = false;
                    }
                } else if (allDicesCount > 1) {
                    hasDiceOnHand    = true;
                    verticalIndex    = 1;
                    diceTargetCastSpaceVerticalIndex = 1;
                    AddDiceOnHandToVerticalList();
                }

                // The companion/enemy row is added after any hand row, so it sits at verticalIndex
                // (0 or 1).
                inputManager.AddCompanionAndEnemyDiceToVerticalList(true, false);
                RemoveActionThatStartedChooseDiceStateFromNavigationList(hasDiceOnHand);
                // The snapshot is taken after the starting dice is removed and before the empty
                // row is inserted, while verticalIndex still points at the companion/enemy row.
                // For example, [hand, foes] then becomes [hand, cast, foes].
                enemiesAndCompanionOriginalHorizontalZoomableList = inputManager.verticalZoomableInstanceList[verticalIndex].Duplicate();
                AddNewListForDiceOnDiceTargetCastSpace(diceTargetCastSpaceVerticalIndex);
            } else if (chooseDiceStateEnum == ChooseDiceStateEnum.OnlyEnemyDice) {
                // The final layout is [cast, enemies]. Index 1 lands on the enemy row, which
                // matches the fixed indices 0 and 1 used when a dice returns.
                inputManager.AddCompanionAndEnemyDiceToVerticalList(true, true);
                enemiesAndCompanionOriginalHorizontalZoomableList =  inputManager.verticalZoomableInstanceList.First().Duplicate();
                AddNewListForDiceOnDiceTargetCastSpace(0);
                inputManager.SetVerticalIndex(1);
            } else if (chooseDiceStateEnum == ChooseDiceStateEnum.PlayerHandDice) {
                // The final layout is [hand, cast]. The default index 1 in
                // GetDiceTargetCastSpaceVerticalZoomableInstanceIndex and the fixed row 1 in the
                // player return path both rely on it.
                inputManager.AddPlayerDiceInstanceToVerticalList(true, false, false);
                playerOriginalHorizontalZoomableList = inputManager.verticalZoomableInstanceList.First().Duplicate();
                RemoveActionThatStartedChooseDiceStateFromNavigationList(true);
                AddNewListForDiceOnDiceTargetCastSpace(1);
            }

            // Focus is applied only after the layout and the vertical index are final.
            inputManager.GoToFirstZoomableInstance();

            OnMovedToDiceInstanceChooseDiceState.Raise();
            freezeInput = false;
        }

        /// <summary>
        /// Builds the hand row at index 0 and takes its snapshot while the row still contains the
        /// starting dice. The vertical index goes to 0 if the row has entries, otherwise to 2.
        /// </summary>
        private void AddDiceOnHandToVerticalList() {
            inputManager.AddPlayerDiceInstanceToVerticalList(true, false, false);
            playerOriginalHorizontalZoomableList = inputManager.verticalZoomableInstanceList.First().Duplicate();

            if (inputManager.verticalZoomableInstanceList[0].Count > 0) {
                inputManager.SetVerticalIndex(0);
            } else {
                inputManager.SetVerticalIndex(2);
            }
        }

        /// <summary>
        /// A player-owned starting dice is removed from the first row only when a hand row was
        /// built. A companion-owned one is removed from the last row. Dice with other owners stay
        /// navigable.
        /// </summary>
        private void RemoveActionThatStartedChooseDiceStateFromNavigationList(bool hasDiceOnHand) {
            if (hasDiceOnHand && actionInstanceReference.Value.DiceOwnerEnum == DiceOwnerEnum.PLAYER) {
                inputManager.verticalZoomableInstanceList.First().Remove(actionInstanceReference.Value);
            } else if (actionInstanceReference.Value.DiceOwnerEnum == DiceOwnerEnum.COMPANION) {
                inputManager.verticalZoomableInstanceList.Last().Remove(actionInstanceReference.Value);
            }
        }

        /// <summary>
        /// The index must equal what GetDiceTargetCastSpaceVerticalZoomableInstanceIndex returns
        /// for the same mode, or placed dice land in the wrong row.
        /// </summary>
        private void AddNewListForDiceOnDiceTargetCastSpace(int index) {
            GameList diceOnTargetCastSpaceHorizontalList = new GameList();
            inputManager.verticalZoomableInstanceList.Insert(index, diceOnTargetCastSpaceHorizontalList);
        }

        /// <summary>
        /// Checks run in priority order. An open preview swallows everything except closing it.
        /// Otherwise inspect, play and cancel each end the call. A navigation move raises the moved
        /// event and does not end the call.
        /// </summary>
        public override void Execute(float d) {
            if (!ReferenceSingleton<InputManager>.Instance.IsBattleInputEnabled) {
                return;
            }

            if (inputManager.DicePreviewOn) {
                if (inputManager.GetConfirmCanceInspectOrPlayButtonUp()) {
                    inputManager.TurnOffDicePreview(false);
                }
            } else {
                if (!freezeInput) {
                    if (inputManager.GetInspectButtonUp()) {
                        DetailButtonPressed();
                        return;
                    } else if (inputManager.GetPlayButtonUp()) {
                        OnCastActionButtonPressedJoystick.Raise();
                        return;
                    } else if (inputManager.GetCancelButtonUp()) {
                        (inputManager.CurrentZoomableInstance as ActionInstance).OnMouseExit();
                        OnCancelActionButtonPressedJoystick.Raise();
                        return;
                    } else if (inputManager.ZoomableInstanceInput(false)) {
                        OnMovedToDiceInstanceChooseDiceState.Raise();
                    }

                    // Select is still checked after a navigation move in the same call, so it acts
                    // on the newly focused item.
                    if (inputManager.GetSelectButtonUp()) {
                        freezeInput = true;
                        // From here input stays frozen until the chosen path clears it.
                        var diceInstance = inputManager.CurrentZoomableInstance as DiceInstance;
                        if (diceInstance.DiceTargetCastSpaceInstance == null) {
                            DiceInstanceNotOnDiceTargetCastSpace(diceInstance);
                        } else {
                            DiceInstanceOnDiceTargetCastSpace(diceInstance);
                        }
                    }
                }
            }
        }

        private void DetailButtonPressed() {
            if (inputManager.CurrentZoomableInstance is DiceInstance) {
                inputManager.TurnOnDicePreview();
            }
        }

        /// <summary>
        /// The steps are ordered so the two checks can still abort with input unfrozen. The rows
        /// are changed and the tween started only after both checks pass.
        /// </summary>
        private void DiceInstanceNotOnDiceTargetCastSpace(DiceInstance diceInstance) {
            var mostLeftDiceTargetCastSpaceInstance = GetMostLeftDiceTargetCastSpaceInstanceEmpty();
            if (!IsAnyDiceTargetCastSpaceInstanceEmpty(diceInstance, mostLeftDiceTargetCastSpaceInstance)) {
                freezeInput = false;
                return;
            }

            if (!TryToSetupDiceInstanceDiceTargetCastSpaceInstanceAndUpdateDiceOnHandPosition(diceInstance,
                    mostLeftDiceTargetCastSpaceInstance)) {
                freezeInput = false;
                return;
            }

            RemoveChosenDiceFromOldHorizontalZoomableInstanceList(diceInstance);
            InsertChosenDiceOnDiceTargetCastSpaceHorizontalZoomableInstanceList(diceInstance,
                mostLeftDiceTargetCastSpaceInstance);
            MoveChosenDiceToDiceTargetCastSpaceInstancePosition(diceInstance, mostLeftDiceTargetCastSpaceInstance);
            // As in the mouse drop path, the battle handler's current action instance is cleared
            // once the dice is committed to a slot.
            ReferenceSingleton<BattleHandler>.Instance.SetCurrentActionInstance(null);
        }

        /// <summary>
        /// Slots are scanned in list order, so the first free one is the leftmost. Null means every
        /// slot is occupied.
        /// </summary>
        private DiceTargetCastSpaceInstance GetMostLeftDiceTargetCastSpaceInstanceEmpty() {
            for (int i = 0; i < diceTargetCastSpaceInstances.Count; i++) {
                if (!diceTargetCastSpaceInstances[i].AlreadyHaveADiceInstance) {
                    return diceTargetCastSpaceInstances[i];
                }
            }

            return null;
        }

        private bool IsAnyDiceTargetCastSpaceInstanceEmpty(DiceInstance       diceInstance,
                                                   DiceTargetCastSpaceInstance diceTargetCastSpaceInstance) {
            if (diceTargetCastSpaceInstance == null) {
                diceInstance.PlayCantUseActionFeedback();
                return false;
            }

            return true;
        }

        /// <summary>
        /// A false result from JoystickActionSelected aborts before any state changes. On success,
        /// hover is cleared, the dice is marked as on a cast space, and the hand is laid out again.
        /// </summary>
        private bool TryToSetupDiceInstanceDiceTargetCastSpaceInstanceAndUpdateDiceOnHandPosition(DiceInstance diceInstance,
            DiceTargetCastSpaceInstance diceTargetCastSpaceInstance) {
            if (!diceInstance.JoystickActionSelected()) {
                return false;
            }

            diceInstance.OnMouseExit();
            diceInstance.SetDiceState(DiceState.OnDiceTargetCastSpace);
            ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition();
            return true;
        }

        /// <summary>
        /// Only the first row that contains the dice is changed.
        /// </summary>
        private void RemoveChosenDiceFromOldHorizontalZoomableInstanceList(DiceInstance diceInstance) {
            for (int i = 0; i < inputManager.verticalZoomableInstanceList.Count; i++) {
                if (inputManager.verticalZoomableInstanceList[i].Contains(diceInstance)) {
                    inputManager.verticalZoomableInstanceList[i].Remove(diceInstance);
                    break;
                }
            }
        }

        /// <summary>
        /// The dice is inserted at the slot's index in the slot list. Every earlier slot is filled,
        /// so the index is in range. Example: slots 0 and 2 hold a and c, so the row is [a, c];
        /// filling slot 1 inserts b at 1, giving [a, b, c].
        /// </summary>
        private void InsertChosenDiceOnDiceTargetCastSpaceHorizontalZoomableInstanceList(DiceInstance diceInstance, DiceTargetCastSpaceInstance diceTargetCastSpaceInstance) {
            inputManager.verticalZoomableInstanceList[GetDiceTargetCastSpaceVerticalZoomableInstanceIndex(diceTargetCastSpaceInstance)].Insert(
                GetDiceTargetCastSpaceInstanceIndex(diceTargetCastSpaceInstance),
                diceInstance);
        }

        private void MoveChosenDiceToDiceTargetCastSpaceInstancePosition(DiceInstance diceInstance, DiceTargetCastSpaceInstance diceTargetCastSpaceInstance) {
            TweenCallback moveCompleteAction = null;
            // If the horizontal list is empty, focus waits for the tween and then jumps to the
            // placed dice in the cast-space row. Otherwise focus moves at once to the first item
            // and the completion only drops the dice.
            if (inputManager.horizontalZoomableInstanceList.Count == 0) {
                moveCompleteAction = () => {
                    diceTargetCastSpaceInstance.ActionDrop(diceInstance, false);
                    inputManager.SetHorizontalIndex(GetDiceTargetCastSpaceInstanceIndex(diceTargetCastSpaceInstance));
                    inputManager.SetVerticalIndex(GetDiceTargetCastSpaceVerticalZoomableInstanceIndex(diceTargetCastSpaceInstance));
                    inputManager.GoToFirstZoomableInstance();
                    freezeInput = false;
                };
            } else {
                inputManager.SetHorizontalIndex(0);
                inputManager.GoToFirstZoomableInstance();
                moveCompleteAction = () => {
                    diceTargetCastSpaceInstance.ActionDrop(diceInstance, false);
                    freezeInput = false;
                };
            }

            Vector3 newPosition = ReferenceSingleton<InputManager>.Instance.GetDiceOnTargetCastSpacePositionAdjustment(diceTargetCastSpaceInstance.transform.position, true);

            inputManager.MoveActionInstance(newPosition, moveCompleteAction);
        }

        private int GetDiceTargetCastSpaceInstanceIndex(DiceTargetCastSpaceInstance diceTargetCastSpaceInstance) {
            return diceTargetCastSpaceInstances.IndexOf(diceTargetCastSpaceInstance);
        }

        /// <summary>
        /// Returns the cast-space row for the mode: 0 for OnlyEnemyDice, 1 for PlayerHandDice, and
        /// the second-to-last row for AllDice. For AllDice, [hand, cast, foes] has Count 3 and
        /// gives 1, and [cast, foes] gives 0.
        /// </summary>
        private int GetDiceTargetCastSpaceVerticalZoomableInstanceIndex(DiceTargetCastSpaceInstance diceTargetCastSpaceInstance) {
            int index = 1;
            if (chooseDiceStateEnum == ChooseDiceStateEnum.OnlyEnemyDice) {
                index = 0;
            } else if (chooseDiceStateEnum == ChooseDiceStateEnum.AllDice) {
                index = inputManager.verticalZoomableInstanceList.Count - 2;
            }


            return index;
        }

        /// <summary>
        /// The dice leaves its slot and any running movement tween is stopped before the dice is
        /// routed back by its owner.
        /// </summary>
        private void DiceInstanceOnDiceTargetCastSpace(DiceInstance diceInstance) {
            diceInstance.OnMouseExit();
            diceInstance.DiceRemovedFromDiceTargetCastSpaceInstance();
            inputManager.KillActionInstanceMovementTween();

            if (diceInstance.DiceOwnerEnum == DiceOwnerEnum.PLAYER) {
                PlayerDiceOnDiceTargetCastSpaceChosen(diceInstance);
            } else {
                CompanionOrEnemyDiceOnDiceTargetCastSpaceChosen(diceInstance);
            }
        }

        /// <summary>
        /// Row 1 is the cast-space row in both layouts that have a hand row. Focus is set to the
        /// restored spot at once. The callback hovers the dice again only if focus is still there
        /// when the animation ends.
        /// </summary>
        private void PlayerDiceOnDiceTargetCastSpaceChosen(DiceInstance diceInstance) {
            diceInstance.SetDiceState(DiceState.ReturningToHandAfterTargetSpace);
            inputManager.verticalZoomableInstanceList[1].Remove(diceInstance);

            int originalHorizontalIndex = GetPlayerDiceInstanceIndexWithoutDiceOnTargetCastSpace(diceInstance);
            inputManager.verticalZoomableInstanceList.First().Insert(originalHorizontalIndex, diceInstance);

            diceInstance.GoBackToOriginalPositionAnimation(true, () => {
                                                                           if (inputManager.HorizontalIndex == originalHorizontalIndex && inputManager.VerticalIndex == 0) {
                                                                               diceInstance.OnMouseOver();
                                                                           }

                                                                           freezeInput = false;
                                                                       });

            ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition();
            inputManager.SetVerticalIndex(0);
            inputManager.SetHorizontalIndex(originalHorizontalIndex);
        }

        /// <summary>
        /// Filters every dice still in row 1 out of the hand snapshot. The returning dice has
        /// already left that row, so it stays in the filtered list. Example: snapshot [A, B, C, D]
        /// with row 1 holding [D] filters to [A, B, C], so B gives 1 and row 0 [A, C] becomes [A,
        /// B, C]. Returns -1 if the dice is absent.
        /// </summary>
        private int GetPlayerDiceInstanceIndexWithoutDiceOnTargetCastSpace(DiceInstance diceInstance) {
            GameList playerDiceWithoutDiceOnTargetCastSpace = playerOriginalHorizontalZoomableList.Duplicate();
            List<ZoomableInstance> diceTargetCastSpaceVerticalList = ReferenceSingleton<InputManager>.Instance.verticalZoomableInstanceList[1];
                
            playerDiceWithoutDiceOnTargetCastSpace.RemoveAll((ZoomableInstance d) => diceTargetCastSpaceVerticalList.Contains(d));

            for (int i = 0; i < playerDiceWithoutDiceOnTargetCastSpace.Count; i++) {
                if (diceInstance == playerDiceWithoutDiceOnTargetCastSpace[i]) {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// The dice goes back into the companion/enemy row: row 1 for OnlyEnemyDice, or the last
        /// row for AllDice.
        /// </summary>
        private void CompanionOrEnemyDiceOnDiceTargetCastSpaceChosen(DiceInstance diceInstance) {
            for (int i = 0; i < inputManager.verticalZoomableInstanceList.Count; i++) {
                if (inputManager.verticalZoomableInstanceList[i].Contains(diceInstance)) {
                    inputManager.verticalZoomableInstanceList[i].Remove(diceInstance);
                    break;
                }
            }

            int verticalCompanionOrEnemyDiceInstanceListIndex = -1;
            int verticalDiceTargetCastSpaceInstanceListIndex  = -1;

            if (chooseDiceStateEnum == ChooseDiceStateEnum.OnlyEnemyDice) {
                verticalCompanionOrEnemyDiceInstanceListIndex = 1;
            } else if (chooseDiceStateEnum == ChooseDiceStateEnum.AllDice) {
                verticalCompanionOrEnemyDiceInstanceListIndex = inputManager.verticalZoomableInstanceList.Count - 1;
            }

            // In both layouts that use this path, the cast-space row sits directly above the
            // companion/enemy row.
            verticalDiceTargetCastSpaceInstanceListIndex = verticalCompanionOrEnemyDiceInstanceListIndex - 1;
            int originalHorizontalIndex = GetEnemiesAndCompanionOriginalListHorizontalIndex(diceInstance, verticalDiceTargetCastSpaceInstanceListIndex);
            inputManager.verticalZoomableInstanceList[verticalCompanionOrEnemyDiceInstanceListIndex].Insert(
                originalHorizontalIndex, diceInstance);

            // Focus is refreshed only if the player is still on the returned dice's spot when the
            // animation ends.
            diceInstance.GoBackToOriginalPositionAnimation(false, () => {
                                                                      if (inputManager.HorizontalIndex == originalHorizontalIndex &&
                                                                          inputManager.VerticalIndex == verticalCompanionOrEnemyDiceInstanceListIndex) {
                                                                          inputManager.GoToFirstZoomableInstance();
                                                                      }

                                                                      freezeInput = false;
                                                                  });

            inputManager.SetVerticalIndex(verticalCompanionOrEnemyDiceInstanceListIndex);
            inputManager.SetHorizontalIndex(originalHorizontalIndex);
        }

        /// <summary>
        /// Uses the same filtering as the player version, but against the given cast-space row and
        /// the companion/enemy snapshot. Returns -1 if the dice is not found.
        /// </summary>
        private int GetEnemiesAndCompanionOriginalListHorizontalIndex(DiceInstance diceInstance, int diceTargetCastSpaceVerticalIndex) {
            GameList companionAndEnemiesWithoutDiceOnTargetCastSpace = enemiesAndCompanionOriginalHorizontalZoomableList.Duplicate();
            List<ZoomableInstance> diceTargetCastSpaceVerticalList = ReferenceSingleton<InputManager>.Instance.verticalZoomableInstanceList[diceTargetCastSpaceVerticalIndex];
            
            companionAndEnemiesWithoutDiceOnTargetCastSpace.RemoveAll((ZoomableInstance d) => diceTargetCastSpaceVerticalList.Contains(d));
            
            for (int i = 0; i < companionAndEnemiesWithoutDiceOnTargetCastSpace.Count; i++) {
                if (diceInstance == companionAndEnemiesWithoutDiceOnTargetCastSpace[i]) {
                    return i;
                }
            }

            return -1;
        }


        /// <summary>
        /// Chooses which rows OnStartState builds and which row indices the placement and return
        /// paths use.
        /// </summary>
        private enum ChooseDiceStateEnum {
            AllDice,
            OnlyEnemyDice,
            PlayerHandDice,
        }
    }
}
