/*
 * Drives gamepad input while the player can inspect the battle but not play actions. On start it
 * picks starting cursor indices, then builds the navigation rows through the input manager in a
 * fixed vertical order: player dice, runes with pool buttons, target units, companion and enemy
 * dice, then the upper HUD. It then moves to the first entry. Execute runs each frame in one of
 * three modes: dice preview, target-unit details, or plain navigation. Four shoulder flags persist
 * across frames, so one shoulder tapped alone opens the draw or discard pool, while both pressed
 * together open neither.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Astrea.BattleActions;
using Astrea.Settings;
using Astrea.Timers;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.GameStates
{
    /// <summary>
    /// Created as an asset from the menu. Derived classes can override EndTurnInRows and
    /// ActionInstanceSelected to let the turn be ended and actions be used.
    /// </summary>
    [CreateAssetMenu(fileName = "ChooseActionStateInspectOnlyJoystickAction", menuName = "Data/Battle/Actions/ChooseActionStateInspectOnlyJoystick Action")]
    public class ChooseActionStateInspectOnlyJoystickAction : Action
    {
        [Header("Assets")]
        [SerializeField]
        private GameObjectReference runesPanelGameObjectReference = null;

        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals = null;

        [SerializeField]
        private CurrentCompanions currentCompanions = null;

        [Header("Events")]
        [SerializeField]
        private VoidEvent OnTryOpenDrawPoolPanel = null;

        [SerializeField]
        private VoidEvent OnTryOpenDiscardPanel = null;

        [SerializeField]
        private VoidEvent OnMovedToDiceInstance = null;

        [SerializeField]
        private VoidEvent OnMovedToRuneInstance = null;

        [SerializeField]
        private VoidEvent OnMovedToTargetUnitZoomableInstance = null;

        [SerializeField]
        private BoolEvent OnToggleInspectModeBattleTargetUnit = null;

        [SerializeField]
        private VoidEvent OnMovedToMouseOverButtons = null;

        /// <summary>
        /// When set, navigation is reduced to the dice rows, shoulder and select input are ignored,
        /// and cursor indices are not restored on end.
        /// </summary>
        [Header("Tutorial Dice Preview")]
        [SerializeField]
        private bool tutorialDicePreview = false;

        [Header("Components")]
        [SerializeField]
        private PlayerDiceInventoryData drawPool = null;

        [SerializeField]
        private PlayerDiceInventoryData discardPool = null;

        /// <summary>
        /// True between TurnOnTargetUnitDetailsOn and TurnOffTargetUnitDetailsOn; while it is true,
        /// Execute only listens for the close button.
        /// </summary>
        [NonSerialized]
        [ShowNonSerializedField]
        private bool targetUnitDetailsOn;

        /// <summary>
        /// The up flags are only used while both shoulders are held, to wait for both releases in
        /// any order before the chord is cleared.
        /// </summary>
        [NonSerialized]
        [ShowNonSerializedField]
        private bool leftShoulderButtonUp;

        [NonSerialized]
        [ShowNonSerializedField]
        private bool rightShoulderButtonUp;

        /// <summary>
        /// The down flags remember a press seen in an earlier frame. GetOpenDrawPoolInput and
        /// GetOpenDiscardInput set them, and a solo release or a completed chord clears them.
        /// </summary>
        [NonSerialized]
        [ShowNonSerializedField]
        private bool leftShoulderButtonDown;

        [NonSerialized]
        [ShowNonSerializedField]
        private bool rightShoulderButtonDown;

        public override void OnStartState()
        {
            base.OnStartState();

            // Horizontal index starts at 0 in tutorial dice preview and at 1 otherwise; the
            // vertical index starts on row 0.
            inputManager.SetHorizontalIndexWithPreviousCheck(tutorialDicePreview ? 0 : 1);
            inputManager.SetVerticalIndexWithPreviousCheck(0);

            // The rows must exist before GoToFirstZoomableInstance, which picks its target from
            // them.
            JoystickPopulateNavigationLists();

            inputManager.GoToFirstZoomableInstance();
            // Raises the matching moved event for the starting entry, as if the cursor had just
            // arrived there.
            ZoomableInstanceChanged();
        }

        private void JoystickPopulateNavigationLists()
        {
            if (tutorialDicePreview)
            {
                inputManager.AddPlayerDiceInstanceToVerticalList(false, true, false);
                inputManager.AddCompanionAndEnemyDiceToVerticalList(false, false);
            }
            else
            {
                // The third argument is the inverse of EndTurnInRows, so it is true in this class
                // and false in any override that puts end turn in the rows.
                inputManager.AddPlayerDiceInstanceToVerticalList(false, false, !EndTurnInRows);

                // The rune row is left out in the first battle tutorial, and the upper HUD row in
                // both the first and second tutorials.
                if (inputManager.IsOnBattleTutorialOne == false)
                {
                    AddRuneInstanceToVerticalList();
                }

                AddTargetUnitZoomableInstanceToVerticalList();                

                inputManager.AddCompanionAndEnemyDiceToVerticalList(false, false);

                if (inputManager.IsOnBattleTutorialOne == false && inputManager.IsOnBattleTutorialTwo == false)
                {
                    inputManager.AddUpperHUDToVerticalList();
                }
            }
        }

        private void AddRuneInstanceToVerticalList()
        {
            List<ZoomableInstance> runeInstancesZoomableInstance = new List<ZoomableInstance>();
            List<RuneInstance> runeInstances = runesPanelGameObjectReference.value.GetComponent<RunesPanel>().runeInstances;
            
            // Walks backwards so the last rune in the panel comes first, skipping null or inactive
            // ones. For example, runes [A, B, C] with B inactive give the row [C, A], followed by
            // the pool buttons.
            for (int i = runeInstances.Count - 1; i >= 0; i--)
            {
                if (runeInstances[i] != null && runeInstances[i].gameObject.activeInHierarchy)
                {
                    runeInstancesZoomableInstance.Add(runeInstances[i]);
                }
            }

            // Dice bag and discard buttons (and end turn, where it is in the rows) are added to the
            // rune list before it becomes a row, so they share that row.
            if (EndTurnInRows)
                inputManager.AddDiceBagDiscardAndEndTurnButtons(runeInstancesZoomableInstance);
            else
                inputManager.AddDiceBagDiscardButtons(runeInstancesZoomableInstance);

            inputManager.AddToVerticalList(runeInstancesZoomableInstance);
        }

        private void AddTargetUnitZoomableInstanceToVerticalList()
        {
            // The row is built as companions, then the player placed among them, then enemies, so
            // the row order matches those placement rules.
            List<ZoomableInstance> targetUnitZoomableInstanceList = new List<ZoomableInstance>();

            targetUnitZoomableInstanceList.AddRange(GetTargetUnitZoomableInstanceCompanion());
            AddPlayerToTargetUnitZoomableInstanceList(targetUnitZoomableInstanceList);
            targetUnitZoomableInstanceList.AddRange(GetTargetUnitZoomableInstanceEnemies());

            inputManager.AddToVerticalList(targetUnitZoomableInstanceList);
        }

        public List<ZoomableInstance> GetTargetUnitZoomableInstanceCompanion()
        {
            List<GameObject> activeCompanions = currentCompanions.ActiveCompanions;

            List<ZoomableInstance> targetUnitZoomableInstance = new List<ZoomableInstance>();
            for (int i = 0; i < activeCompanions.Count; i++)
            {
                targetUnitZoomableInstance.Add(activeCompanions[i].GetComponentInChildren<TargetUnitZoomableInstance>());
            }

            return targetUnitZoomableInstance;
        }

        public void AddPlayerToTargetUnitZoomableInstanceList(List<ZoomableInstance> targetUnitZoomableInstanceList)
        {
            TargetUnitZoomableInstance targetUnitZoomableInstance = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponentInChildren<TargetUnitZoomableInstance>();

            // At this call the list holds only companion entries, so a non-empty list means at
            // least one companion. With two companions [A, B] the row becomes [A, player, B].
            if (targetUnitZoomableInstanceList.Count > 0)
            {
                List<GameObject> companions = currentCompanions.ActiveCompanions;

                if (currentCompanions.ActiveCompanions.Count == 2)
                {
                    targetUnitZoomableInstanceList.Insert(1, targetUnitZoomableInstance);
                }
                else if (companions.First().GetComponent<CompanionInitializer>().PositioningIndex == 0)
                {
                    targetUnitZoomableInstanceList.Add(targetUnitZoomableInstance);
                }
                else
                {
                    targetUnitZoomableInstanceList.Insert(0, targetUnitZoomableInstance);
                }
            }
            else
            {
                targetUnitZoomableInstanceList.Add(targetUnitZoomableInstance);
            }
        }

        public List<ZoomableInstance> GetTargetUnitZoomableInstanceEnemies()
        {
            List<GameObject> activeEnemies = currentCorruptedAnimals.activeCorruptedAnimals;

            List<ZoomableInstance> targetUnitZoomableInstance = new List<ZoomableInstance>();
            for (int i = 0; i < activeEnemies.Count; i++)
            {
                targetUnitZoomableInstance.Add(activeEnemies[i].GetComponentInChildren<TargetUnitZoomableInstance>());
            }

            return targetUnitZoomableInstance;
        }

        public override void Execute(float d)
        {
            // All input is ignored while battle input is disabled or the map is open.
            if (ReferenceSingleton<InputManager>.Instance.IsBattleInputEnabled == false) { return; }

            if (inputManager.UpperHUDJoystickInput.MapOn) { return; }

            // Dice preview and target details each wait only for the close button, so navigation
            // and select are blocked until it is pressed.
            if (inputManager.DicePreviewOn)
            {
                if (inputManager.GetConfirmCanceInspectOrPlayButtonUp())
                {
                    inputManager.TurnOffDicePreview(tutorialDicePreview);
                }
            }
            else if (targetUnitDetailsOn == true)
            {
                if (inputManager.GetConfirmCanceInspectOrPlayButtonUp())
                {
                    TurnOffTargetUnitDetailsOn();
                }
            }
            else
            {
                // Shoulder handling is skipped in tutorial dice preview and in the rune tutorial.
                // When it consumes the frame (a pool opened or a chord finished), the rest of this
                // frame's input is skipped.
                if (tutorialDicePreview == false &&
                    ReferenceSingleton<InputManager>.Instance.IsOnBattleTutorialTwoRuneTutorial == false)
                {
                    if (ShouldersButtonsInput()) { return; }
                }

                // Returns after inspect so the same frame cannot also move the cursor or select.
                if (inputManager.GetInspectButtonUp())
                {
                    DetailButtonPressed();
                    return;
                }

                // Cancel does not return, so navigation and select are still handled in the same
                // frame.
                if (inputManager.GetCancelButtonUp())
                {
                    inputManager.OnUnhideAction?.Invoke();
                }

                if (inputManager.ZoomableInstanceInput(true))
                {
                    // Battle input is checked again after moving, so the moved events are not
                    // raised if input was disabled in between.
                    if (ReferenceSingleton<InputManager>.Instance.IsBattleInputEnabled == false) { return; }

                    ZoomableInstanceChanged();
                }
                else if (tutorialDicePreview == false && inputManager.GetSelectButtonUp())
                {
                    ZoomableInstance currentZoomableInstance = inputManager.CurrentZoomableInstance;
                    
                    // Action instances go to the virtual hook, and buttons are clicked directly;
                    // other entry types do nothing on select.
                    if (currentZoomableInstance is ActionInstance)
                    {
                        ActionInstanceSelected(currentZoomableInstance as ActionInstance);
                    }
                    else if (currentZoomableInstance is MouseOverButtons)
                    {
                        (currentZoomableInstance as MouseOverButtons).ClickButton();
                    }
                }
            }
        }

        private bool ShouldersButtonsInput()
        {
            // GetOpenDrawPoolInput runs every frame, so its flag updates always happen.
            // GetOpenDiscardInput runs only when the draw-pool condition as a whole fails. Either
            // pool opens only outside non-battle states and only when it holds at least one die.
            if (GetOpenDrawPoolInput() &&
                ReferenceSingleton<GameStateManager>.Instance.CurrentGameStateIsNonBattleState() == false &&
                drawPool.GetDicesAmount() > 0)
            {
                // Hover on the current entry is cleared before the panel opens.
                inputManager.CurrentZoomableInstance.OnMouseExit();
                OnTryOpenDrawPoolPanel.Raise();
                return true;
            }
            else if (GetOpenDiscardInput() &&
                ReferenceSingleton<GameStateManager>.Instance.CurrentGameStateIsNonBattleState() == false &&
                discardPool.GetDicesAmount() > 0)
            {
                inputManager.CurrentZoomableInstance.OnMouseExit();
                OnTryOpenDiscardPanel.Raise();
                return true;
            }
            else if (leftShoulderButtonDown && rightShoulderButtonDown)
            {
                if (leftShoulderButtonUp == false) { leftShoulderButtonUp = inputManager.GetLeftShoulderButtonUp(); }
                if (rightShoulderButtonUp == false) { rightShoulderButtonUp = inputManager.GetRightShoulderButtonUp(); }

                if (leftShoulderButtonUp && rightShoulderButtonUp)
                {
                    leftShoulderButtonUp = false;
                    leftShoulderButtonDown = false;
                    rightShoulderButtonUp = false;
                    rightShoulderButtonDown = false;
                    return true;
                }
            }

            return false;
        }

        private bool GetOpenDrawPoolInput()
        {
            // While the right shoulder is held, a left press is only recorded as half of a chord
            // and a left release never opens the draw pool.
            if (rightShoulderButtonDown)
            {
                if (leftShoulderButtonDown == false)
                {
                    if (inputManager.GetLeftShoulderButtonDown())
                    {
                        leftShoulderButtonDown = true;
                    }
                }
            }
            else if (inputManager.GetLeftShoulderButtonUp())
            {
                leftShoulderButtonDown = false;
                return true;
            }
            else if (leftShoulderButtonDown == false)
            {
                if (inputManager.GetLeftShoulderButtonDown())
                {
                    leftShoulderButtonDown = true;
                }
            }

            return false;
        }

        private bool GetOpenDiscardInput()
        {
            // Mirrors GetOpenDrawPoolInput with the shoulders swapped. Here a solo tap of the
            // right shoulder opens the discard pool.
            if (leftShoulderButtonDown)
            {
                if (rightShoulderButtonDown == false)
                {
                    if (inputManager.GetRightShoulderButtonDown())
                    {
                        rightShoulderButtonDown = true;
                    }
                }
            }
            else if (inputManager.GetRightShoulderButtonUp())
            {
                rightShoulderButtonDown = false;
                return true;
            }
            else if (inputManager.GetRightShoulderButtonDown())
            {
                rightShoulderButtonDown = true;
            }

            return false;
        }

        /// <summary>
        /// The end turn button joins the dice and rune rows only where the turn can be ended.
        /// </summary>
        protected virtual bool EndTurnInRows => false;

        /// <summary>
        /// Empty here, so selecting an action instance in this state does nothing.
        /// </summary>
        protected virtual void ActionInstanceSelected(ActionInstance actionInstance) { }

        private void DetailButtonPressed()
        {
            ZoomableInstance currentZoomableInstance = inputManager.CurrentZoomableInstance;

            // Inspect opens the dice preview on a die or the details on a target unit; on other
            // entries it does nothing.
            if (currentZoomableInstance is DiceInstance)
            {
                inputManager.TurnOnDicePreview();
            }
            else if (currentZoomableInstance is TargetUnitZoomableInstance)
            {
                TurnOnTargetUnitDetailsOn();
            }
        }

        private void TurnOnTargetUnitDetailsOn()
        {
            ZoomableInstance currentZoomableInstance = inputManager.CurrentZoomableInstance;

            var currentZoomableInstanceTargetUnitZoomableInstance = currentZoomableInstance as TargetUnitZoomableInstance;
            // Units without details ignore inspect and the mode is not entered.
            if (currentZoomableInstanceTargetUnitZoomableInstance.UnitHasDetail)
            {
                OnToggleInspectModeBattleTargetUnit.Raise(true);
                // Hover is removed and the unit takes input before the flag switches Execute into
                // details mode.
                currentZoomableInstance.OnMouseExit();
                currentZoomableInstanceTargetUnitZoomableInstance.EnableInput();
                targetUnitDetailsOn = true;
            }
        }

        private void TurnOffTargetUnitDetailsOn()
        {
            OnToggleInspectModeBattleTargetUnit.Raise(false);
            (inputManager.CurrentZoomableInstance as TargetUnitZoomableInstance).DisableInput();
            targetUnitDetailsOn = false;
            // Restores the hover that TurnOnTargetUnitDetailsOn removed.
            inputManager.CurrentZoomableInstance.OnMouseOver();
        }

        private void ZoomableInstanceChanged()
        {
            ZoomableInstance currentZoomableInstance = inputManager.CurrentZoomableInstance;
            
            // Exactly one moved event is raised per entry type; entries of any other type raise
            // none.
            if (currentZoomableInstance is DiceInstance)
            {
                OnMovedToDiceInstance.Raise();
            }
            else if (currentZoomableInstance is RuneInstance)
            {
                OnMovedToRuneInstance.Raise();
            }
            else if (currentZoomableInstance is TargetUnitZoomableInstance)
            {
                OnMovedToTargetUnitZoomableInstance.Raise();
            }
            else if (currentZoomableInstance is MouseOverButtons)
            {
                OnMovedToMouseOverButtons.Raise();
            }
        }

        public override void OnEndState()
        {
            // Index restoring is skipped in tutorial dice preview and runs before the base
            // end-state logic.
            if (tutorialDicePreview == false)
            {
                inputManager.SetPreviousHorizontalIndex();
                inputManager.SetPreviousVerticalIndex();
            }

            base.OnEndState();
        }
    }
}
