/*
 * Represents one battle die on top of the shared action-instance behaviour. It holds the Dice, the
 * rolled face index and a DiceState, and hands rolling, movement and visuals to its DiceRolling,
 * DiceMovement and DiceVisuals components. Selecting the die by drag or joystick passes through
 * CanDrag and DiceActionSelectedCheck before the base drag starts. That check sets state Dragged
 * and asks PlayerDiceManager to lay out the hand again. Dropping on a target cast space records
 * that space, and picking the die up removes it from the space again. Return animations run a
 * stored callback three frames after their tween completes and then clear it.
 */
using DG.Tweening;
using FMODUnity;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using System.Collections.Generic;
using Astrea.BattleActions;
using Astrea.GameStates;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
    public class DiceInstance : ActionInstance
    {
        [field: Header("Components Dice Instance")]
        [field: SerializeField] private ListDiceInstanceEvent OnDiscardUsedDices;

        [SerializeField] private ActionInstanceReference chooseDiceActionInstanceReference;
        [SerializeField] private DiceRolling diceRolling;
        [SerializeField] private DiceMovement diceMovement;
        [SerializeField] private DiceVisuals diceVisuals;

        [Header("Destroy Die VFX")]
        [SerializeField] private GameObject destroyDieVFXPrefab;
        [SerializeField] private EventReference destroyDiceSFX;

        [Header("Enemies and Companions")]
        [SerializeField] private float diceRotationX;

        [Header("Sea Requiem")]
        [SerializeField] private SeaRequiemAction seaRequiemAction;

        [Header("Runtime")]
        [SerializeField] private DiceState diceState;
        [SerializeField] private Dice dice;
        [SerializeField] private Dice originalDice;
        /// <summary>
        /// Index into Dice.GetDiceFaces(). GetActionFace and SetDiceFaceIndex index the array with
        /// it directly, so it must be in range.
        /// </summary>
        [SerializeField] private int rolledDiceFaceIndex;
        private bool hideDiceFace;
        /// <summary>
        /// Null while the die is not on a target cast space. StartFollowingMouse uses that null to
        /// decide whether to record originalPosition and whether to detach first.
        /// </summary>
        public DiceTargetCastSpaceInstance diceTargetCastSpaceInstance;

        /// <summary>
        /// A Vector2, so assigning transform.position keeps only x and y. Non-player return and
        /// draw animations move the die back to this point.
        /// </summary>
        private Vector2 originalPosition;
        /// <summary>
        /// Callback waiting on a return animation. It is read when the tween completes, not when
        /// the animation starts, and is set to null once run.
        /// </summary>
        private System.Action afterGoBackToOriginalPositionAction;
        public System.Action AfterDiscardAction;

        public ActionInstanceReference ChooseDiceActionInstanceReference => chooseDiceActionInstanceReference;
        public DiceRolling DiceRolling => diceRolling;
        public DiceMovement DiceMovement => diceMovement;
        public DiceVisuals DiceVisuals => diceVisuals;
        public DiceState DiceState => diceState;
        public Dice Dice => dice;
        public Dice OriginalDice => originalDice;
        public int RolledDiceFaceIndex => rolledDiceFaceIndex;
        public bool HideDiceFace => hideDiceFace;
        public DiceTargetCastSpaceInstance DiceTargetCastSpaceInstance => diceTargetCastSpaceInstance;

        /// <summary>
        /// Only the game object goes back to the pool. Trail and model are not stored first, unlike
        /// in StoreDiceInstance.
        /// </summary>
        public void OnPlayerCompletelyCorruptedAnimation()
        {
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(this.gameObject);
        }

        /// <summary>
        /// A hidden face still reacts to hover but shows no description panel. Otherwise the base
        /// hover runs only once per hover, never while dragging, and only in hand or on either cast
        /// space.
        /// </summary>
        public override void OnMouseOver()
        {
            if (HideDiceFace)
            {
                OnMouseOverNoActionDescriptionPanel();
                return;
            }

            if (!mouseOver && !dragging)
            {
                if (DiceState == DiceState.OnHand || DiceState == DiceState.OnDiceTargetCastSpace || DiceState == DiceState.OnBattleActionCastSpace)
                {
                    base.OnMouseOver();
                }
            }
        }

        protected override void Awake()
        {
            // Set before base.Awake so that the base setup sees the DiceTossing camera.
            cameraEnum = CameraEnum.DiceTossing;
            base.Awake();
        }

        /// <summary>
        /// Instances go back to PoolHandler, so this resets the target space, drag, enabled and
        /// discard flags rather than relying on field defaults. Visuals are built last, from the
        /// Dice just assigned.
        /// </summary>
        public void Initialize(Dice dice, ActionInstanceData actionInstanceData, GameObject actionOwner = null, DiceOwnerEnum diceOwnerEnum = DiceOwnerEnum.PLAYER, bool hideDiceFace = false)
        {
            this.dice = dice;
            this.actionOwner = actionOwner;
            this.diceOwnerEnum = diceOwnerEnum;
            this.hideDiceFace = hideDiceFace;

            ResetDiceTargetCastSpaceInstance();

            actionEnabled = true;
            dragging = false;

            InitializeActionInstance(actionInstanceData);

            // Cleared here and recomputed from the Timeless actions in SetDiceFaceIndex once a
            // face is chosen.
            disableDiscard = false;

            DiceVisuals.Initialize(Dice, hideDiceFace);
        }

        /// <summary>
        /// The die is marked WaitingToBeRolled before its components are prepared. The
        /// afterRolledAction callback is handed to DiceRolling.
        /// </summary>
        public void SetupDiceToRoll(System.Action afterRolledAction)
        {
            SetDiceState(DiceState.WaitingToBeRolled);

            DiceRolling.SetupDiceToRoll(afterRolledAction);
            DiceVisuals.SetupDiceToRoll();
            DiceMovement.SetupDiceToRoll();
        }

        /// <summary>
        /// Unlike SetupDiceToRoll, this prepares only the rolling component, leaving visuals and
        /// movement as they are.
        /// </summary>
        public void SetupDiceRollRepairAction(System.Action afterRolledAction)
        {
            SetDiceState(DiceState.WaitingToBeRolled);
            DiceRolling.SetupDiceToRoll(afterRolledAction);
        }

        /// <summary>
        /// Returns true only when a drag may start, and then has side effects: outline layer, state
        /// Dragged, hand relayout and shake stopped. For a joystick whose action uses the dice
        /// target cast state, it calls ActionSelected and returns false, so the base joystick
        /// selection is skipped.
        /// </summary>
        private bool DiceActionSelectedCheck(bool joystick)
        {
            if (actionFace.BattleAction.DiceActionLogic == null && isOnChooseActionState)
            {
                Debug.Log("DICE INSTANCE: DiceActionLogic null && not ChooseDiceState && not ChoosePlayerDiceState");
                return false;
            }

            // Outside the choose-action state, the die must pass the ChooseDiceAction condition. A
            // failure plays the can't-use feedback.
            if (!isOnChooseActionState && !ChooseDiceStateCheckCondition())
            {
                return false;
            }

            if (isOnChooseActionState)
            {
                // The argument is true only for player-owned dice.
                if (!ActionSelectedCheckConditionToBeCastedWithActionValue(diceOwnerEnum == DiceOwnerEnum.PLAYER))
                {
                    return false;
                }

                if (joystick && actionFace.BattleAction.DiceActionLogic.ActionGameState == ReferenceSingleton<GameStateManager>.Instance.DiceTargetCastState)
                {
                    ActionSelected();
                    return false;
                }
            }

            ((DiceInstanceOutlineHandler)actionInstanceOutlineHandler).SetTransitionOutlineLayer();

            // State becomes Dragged before the hand is relaid out, so the layout sees this die as
            // no longer resting in the hand.
            SetDiceState(DiceState.Dragged);
            DiceMovement.StartFollowingMouseRotationAnimation();
            ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition();
            actionInstanceOutlineHandler.StopShakeCoroutine();

            // Only outside the choose-action state is this die registered as BattleHandler's
            // current action instance.
            if (!isOnChooseActionState)
            {
                ReferenceSingleton<BattleHandler>.Instance.SetCurrentActionInstance(this);
            }

            return true;
        }

        public bool ChooseDiceStateCheckCondition()
        {
            // An explicit cast: it throws if the referenced instance's BattleAction is not a
            // ChooseDiceAction.
            ChooseDiceAction chooseDiceAction = (ChooseDiceAction)ChooseDiceActionInstanceReference.Value.ActionFace.BattleAction;
            if (!chooseDiceAction.CheckCondition(this))
            {
                PlayCantUseActionFeedback();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Needs DiceTargetCastSpaceInstance to be non-null. StartFollowingMouse checks this before
        /// calling. The space is told first, then the reference is cleared.
        /// </summary>
        public void DiceRemovedFromDiceTargetCastSpaceInstance()
        {
            Debug.Log("DICE INSTANCE: diceTargetCastSpaceInstance " + DiceTargetCastSpaceInstance);
            this.DiceTargetCastSpaceInstance.ActionRemoved(this);
            ResetDiceTargetCastSpaceInstance();
        }

        public override void ActionDroppedOnBattleActionCastSpace()
        {
            base.ActionDroppedOnBattleActionCastSpace();

            SetDiceState(DiceState.OnBattleActionCastSpace);
            ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition();
        }

        /// <summary>
        /// Restores raycasts and outline for a die resting on a space. The trail is stored one
        /// frame later, after the placement has taken effect.
        /// </summary>
        public void DicePlacedOnDiceTargetCastSpace(DiceTargetCastSpaceInstance diceTargetCastSpaceInstance)
        {
            this.diceTargetCastSpaceInstance = diceTargetCastSpaceInstance;
            Debug.Log("DICE INSTANCE PLACED: diceTargetCastSpaceInstance" + diceTargetCastSpaceInstance);

            SetDiceState(DiceState.OnDiceTargetCastSpace);
            dragging = false;
            ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(true);

            actionFaceImage.raycastTarget = true;
            actionInstanceOutlineHandler.ToggleOutline(true);

            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                StoreTrail();
            });
        }

        public override void StartFollowingMouse()
        {
            if (!CanDrag())
            {
                return;
            }

            // The hand position is recorded only when the die is not on a space. Picking it up
            // from a space keeps the earlier hand position as the return point.
            if (DiceTargetCastSpaceInstance == null)
            {
                originalPosition = transform.position;
            }

            // Detaching happens before the selection check. A die lifted from a space is therefore
            // off it even when the check then refuses the drag.
            if (DiceTargetCastSpaceInstance != null)
            {
                DiceRemovedFromDiceTargetCastSpaceInstance();
            }

            if (!DiceActionSelectedCheck(false))
            {
                return;
            }

            base.StartFollowingMouse();
        }

        public override void StopFollowingMouse()
        {
            base.StopFollowingMouse();

            ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition();
        }

        public bool CheckPointAndClickDraggableStates(GameState gameStateToCheck, bool playCantUseActionFeedback = false)
        {
            if (!CanDrag(gameStateToCheck))
            {
                if (playCantUseActionFeedback)
                {
                    PlayCantUseActionFeedback();
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Raycasts stay off while the DOMove tween runs. The state is set to OnDiceTargetCastSpace
        /// right away, before the move finishes.
        /// </summary>
        public void ChooseDiceStateFirstDiceChosen(Vector3 diceTargetCastSpaceInstancePosition)
        {
            actionFaceImage.raycastTarget = false;

            Vector3 diceOnTargetCastPosition = ReferenceSingleton<InputManager>.Instance.GetDiceOnTargetCastSpacePositionAdjustment(diceTargetCastSpaceInstancePosition, true);

            DiceMovement.StartFollowingMouseRotationAnimation();
            transform.DOMove(diceOnTargetCastPosition, ReferenceSingleton<InputManager>.Instance.ActionInstanceMovementDuration);

            SetDiceState(DiceState.OnDiceTargetCastSpace);
        }

        public override bool JoystickActionSelected()
        {
            if (!CanDrag())
            {
                return false;
            }

            // CanDrag is checked first, and DiceActionSelectedCheck may already have run
            // ActionSelected and returned false.
            if (!DiceActionSelectedCheck(true))
            {
                return false;
            }

            return base.JoystickActionSelected();
        }

        public override void JoystickActionCanceled()
        {
            base.JoystickActionCanceled();

            ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition();
        }



        public override void GoBackToOriginalPositionAnimation(bool returningToHandAfterDrag = false, System.Action afterGoBackToOriginalPositionAction = null)
        {
            base.GoBackToOriginalPositionAnimation(returningToHandAfterDrag, afterGoBackToOriginalPositionAction);
            // Stored after the base call so the return animations below can invoke it when their
            // tween ends.
            this.afterGoBackToOriginalPositionAction = afterGoBackToOriginalPositionAction;


            // Enemy and companion dice animate here, back to originalPosition. Player dice only
            // change state here. Their movement is played by the two PlayGoBackToHand methods,
            // which read the stored callback.
            if (DiceOwnerEnum != DiceOwnerEnum.PLAYER)
            {
                PlayGoBackToOriginalPositionAnimationCompanionsAndEnemies(diceRotationX, 0);
            }
            else
            { 
                if (returningToHandAfterDrag)
                {
                    SetDiceState(DiceState.ReturningToHandAfterDrag);
                }
                else
                {
                    SetDiceState(DiceState.ReturningToHandAfterTargetSpace);
                }
            }
        }

        /// <summary>
        /// After the tween, three frames pass before the finish step runs with the stored callback.
        /// The callback is then cleared so a later return does not run it again.
        /// </summary>
        private void PlayGoBackToOriginalPositionAnimationCompanionsAndEnemies(float rotationX, float rotationZ)
        {
            DiceMovement.PlayGoBackToOriginalPositionAnimation(originalPosition, endDragAnimDuration, endDragAnimCurve, rotationX, rotationZ,
                () => InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, () =>
                {
                    AfterGoBackToOriginalPositionAnimation(afterGoBackToOriginalPositionAction);
                    this.afterGoBackToOriginalPositionAction = null;
                }));
        }

        /// <summary>
        /// Same three-frame finish as the enemy and companion return, but it ends at an explicit
        /// hand position.
        /// </summary>
        public void PlayGoBackToHandFromDiceCastSpaceOrFromDragAnimation(Vector3 endPosition, float rotationX, float rotationZ)
        {
            DiceMovement.PlayGoBackToOriginalPositionAnimation(endPosition, endDragAnimDuration, endDragAnimCurve, rotationX, rotationZ,
                () => InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, () =>
                {
                    AfterGoBackToOriginalPositionAnimation(afterGoBackToOriginalPositionAction);
                    this.afterGoBackToOriginalPositionAction = null;
                }));
        }

        /// <summary>
        /// Does not call AfterGoBackToOriginalPositionAnimation. It restores outline and raycasts,
        /// runs the stored callback, clears it and stores the trail.
        /// </summary>
        public void PlayGoBackToHandFromTargetSpaceAnimation(Vector3 endPosition, float rotationX, float rotationZ)
        {
            DiceMovement.PlayGoBackToOriginalPositionAnimation(endPosition, endDragAnimDuration, endDragAnimCurve, rotationX, rotationZ,
                () => InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, () =>
                {
                    actionInstanceOutlineHandler.ToggleOutline(true);
                    actionFaceImage.raycastTarget = true;
                    afterGoBackToOriginalPositionAction?.Invoke();
                    afterGoBackToOriginalPositionAction = null;
                    StoreTrail();
                }));
        }

        public void PlayAnimationAfterDiceDraw(Vector3 endPosition, float rotationX, float rotationZ, System.Action afterPositionedAction)
        {
            DiceMovement.PlayAnimationAfterDiceDraw(endPosition, rotationX, rotationZ, GetAfterPositionedActionWithUpdateDiceFace(afterPositionedAction));
        }

        public void PlayAnimationAfterDiceDrawCompanionsAndEnemies(System.Action afterPositionedAction)
        {
            DiceMovement.PlayAnimationAfterDiceDraw(originalPosition, diceRotationX, 0, GetAfterPositionedActionWithUpdateDiceFace(afterPositionedAction));
        }

        /// <summary>
        /// The caller's action runs first, and then UpdateDiceFace refreshes the outline and faces.
        /// A null action is skipped.
        /// </summary>
        private System.Action GetAfterPositionedActionWithUpdateDiceFace(System.Action afterPositionedAction)
        {
            return () => 
            {
                afterPositionedAction?.Invoke();
                UpdateDiceFace();
            };
        }

        public override void AfterGoBackToOriginalPositionAnimation(System.Action afterGoBackToOriginalPositionAction = null)
        {
            // Enemy dice get no outline when they come back.
            if (diceOwnerEnum == DiceOwnerEnum.PLAYER || diceOwnerEnum == DiceOwnerEnum.COMPANION)
            {
                actionInstanceOutlineHandler.ToggleOutline(true);
            }

            base.AfterGoBackToOriginalPositionAnimation(afterGoBackToOriginalPositionAction);
        }

        public override void DisposeAction()
        {
            base.DisposeAction();

            // Player dice are handed to the discard event. Companion dice are disabled, greyed,
            // stripped of their outline and sent back, and Discarding is cleared only once they
            // arrive. Enemy dice get only the base disposal.
            if (diceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                List<DiceInstance> diceList = new List<DiceInstance>();
                diceList.Add(this);
                OnDiscardUsedDices.Raise(diceList);
            } 
            else if (diceOwnerEnum == DiceOwnerEnum.COMPANION)
            {
                ToggleActionEnabled(false);
                ToggleCompanionDice(false);
                actionInstanceOutlineHandler.ToggleOutline(false);

                GoBackToOriginalPositionAnimation(returningToHandAfterDrag: false, afterGoBackToOriginalPositionAction: () =>
                {
                    Discarding = false;
                });

                if (Dice.DiceHasAction(seaRequiemAction))
                {
                    seaRequiemAction.AddSeaRequiem(1);
                }
            }
        }

        /// <summary>
        /// The die is taken out of the hand before being pooled, and cursor, drag and raycast state
        /// are reset. Joystick selection indexes are reset when a joystick is in use.
        /// </summary>
        public void DestroyDiceDisposeAction()
        {
            ReferenceSingleton<VFXHandler>.Instance.SpawnVFX(destroyDieVFXPrefab, transform.position, 4f);
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(destroyDiceSFX);

            ReferenceSingleton<PlayerDiceManager>.Instance.RemoveDiceInstanceFromHand(this);
            StoreDiceInstance();
            ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(true);
            dragging = false;
            actionFaceImage.raycastTarget = true;

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                ReferenceSingleton<InputManager>.Instance.ResetPreviousIndexes();
            }
        }

        public void TryDiscardDiceFromTraySetTrailEmissionRate() => actionInstanceTrailHandler.TryDiscardDiceFromTraySetTrailEmissionRate();

        /// <summary>
        /// Trail particles, trail and model are stored before the game object goes to the pool.
        /// </summary>
        public void StoreDiceInstance()
        {
            DiceVisuals.StoreDiceTrailParticles();
            StoreTrail();
            DiceVisuals.StoreDiceModel();

            ReferenceSingleton<PoolHandler>.Instance.StoreObject(this.gameObject);
        }

        protected override ActionFace GetActionFace()
        {
            return Dice.GetDiceFaces()[RolledDiceFaceIndex];
        }

        /// <summary>
        /// Scans every face, and the last match wins. For faces [A, B, A] and A, the index is 2.
        /// When nothing matches, the index stays 0 and the first face is used.
        /// </summary>
        public void RotateToDiceFace(DiceFace diceFace, float diceRotationAnimationDuration, AnimationCurve diceRotationAnimationCurve)
        {
            int diceFaceIndex = 0;

            for (int i = 0; i < Dice.GetDiceFaces().Length; i++)
            {
                if (diceFace == Dice.GetDiceFaces()[i])
                {
                    diceFaceIndex = i;
                }
            }

            SetDiceFaceIndex(diceFaceIndex);
            DiceMovement.RotateToNewDiceFace(diceRotationAnimationDuration, diceRotationAnimationCurve);
        }

        /// <summary>
        /// Picks the rolled face and then marks the die FinishedRolling.
        /// </summary>
        public void UpdateRolledActionFace(int rolledDiceFaceIndex)
        {
            SetDiceFaceIndex(rolledDiceFaceIndex);
            SetDiceState(DiceState.FinishedRolling);
        }

        /// <summary>
        /// Discard is disabled when either action of the chosen face is Timeless. For example, a
        /// face whose first action is not Timeless but whose enabled second action is, disables
        /// discard.
        /// </summary>
        public void SetDiceFaceIndex(int rolledDiceFaceIndex)
        {
            disableDiscard = false;

            this.rolledDiceFaceIndex = rolledDiceFaceIndex;

            if (Dice.GetDiceFaces()[rolledDiceFaceIndex].BattleAction.Timeless)
            {
                disableDiscard = true;
            }
            else if (Dice.GetDiceFaces()[rolledDiceFaceIndex].EnableSecondAction)
            {
                if (Dice.GetDiceFaces()[rolledDiceFaceIndex].SecondBattleAction.Timeless)
                {
                    disableDiscard = true;
                }
            }
        }

        public void ResetDiceTargetCastSpaceInstance()
        {
            diceTargetCastSpaceInstance = null;
        }

        public void UpdateDice(Dice dice)
        {
            this.dice = dice;

            DiceVisuals.UpdateDice(dice);
        }

        /// <summary>
        /// With updateOutline false, only the faces are redrawn, and the outline or companion
        /// greying is left alone. Enemy dice always lose the outline. Companion dice follow
        /// actionEnabled. Player dice are outlined except while Rolling.
        /// </summary>
        public void UpdateDiceFace(bool updateOutline = true)
        {
            if (updateOutline)
            {
                actionInstanceOutlineHandler.UpdateOutlineAndMustUse();
                actionFaceImage.raycastTarget = true;
            }

            DiceVisuals.UpdateDiceFaces(hideDiceFace: HideDiceFace);

            if (diceOwnerEnum == DiceOwnerEnum.ENEMY)
            {
                actionInstanceOutlineHandler.ToggleOutline(false, false);
            }
            else if (diceOwnerEnum == DiceOwnerEnum.COMPANION)
            {
                if (updateOutline)
                {
                    if (!actionEnabled)
                    {
                        actionInstanceOutlineHandler.ToggleOutline(false);
                        ToggleCompanionDice(false);
                    }
                    else
                    {
                        actionInstanceOutlineHandler.ToggleOutline(true);
                        ToggleCompanionDice(true);
                    }
                }
            }
            else if (diceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                if (diceState != DiceState.Rolling)
                {
                    actionInstanceOutlineHandler.ToggleOutline(true);
                }
            }
        }

        public void ToggleHideDiceFace(bool value)
        {
            hideDiceFace = value;
            // Before a Dice is assigned, only the flag is stored. It takes effect when the visuals
            // are next updated.
            if (Dice != null)
            {
                UpdateDiceFace();
            }
        }

        public override void InitializeActionDescriptionPanel()
        {
            base.InitializeActionDescriptionPanel();

            string diceName = "";

            // Player dice show their own name: a modded name or a localized name ID, starred by
            // tier, plus a localized custom suffix for modded dice. Other owners show a tier-based
            // name.
            if (diceOwnerEnum == DiceOwnerEnum.PLAYER)
            {

                if (Dice.Mod)
                {
                    diceName = Dice.GetModdedName();
                }
                else
                {
                    diceName = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(Dice.GetNameID());
                }

                diceName = Dice.DiceTier.GetDiceNameWithStars(diceName);

                if (Dice.IsModdedDie())
                {
                    diceName += ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedCustom();
                }
            }
            else
            {
                if (Dice.DiceTier.DiceTierID == "")
                {
                    diceName = "Debug Die";
                }
                else
                {
                    diceName = Dice.DiceTier.GetLocalizedDiceTierWithDie();
                }
            }

            actionDescriptionPanel.Initialize(actionFace, diceName, Dice, diceOwnerEnum == DiceOwnerEnum.PLAYER, false);
        }

        public void ToggleOutline(bool value)
        {
            actionInstanceOutlineHandler.ToggleOutline(value);
        }

        /// <summary>
        /// The cast assumes the outline handler is a DiceInstanceOutlineHandler and throws
        /// otherwise.
        /// </summary>
        public void UpdateTransitionOutlineLayer()
        {
            ((DiceInstanceOutlineHandler)actionInstanceOutlineHandler).UpdateTransitionOutlineLayer();
        }

        public void ToggleActionEnabled(bool value)
        {
            actionEnabled = value;
        }

        public void ToggleCompanionDice(bool value)
        {
            DiceVisuals.ToggleCompanionDice(value);
        }

        public void SetDiceState(DiceState diceState)
        {
            this.diceState = diceState;
        }

        /// <summary>
        /// Moves the die, makes that point the return target, and updates DiceMovement's draw-turn
        /// X.
        /// </summary>
        public void SetNewPosition(Vector3 position)
        {
            this.transform.position = position;
            SetOriginalPositionAsCurrentPosition();
            DiceMovement.SetDrawTurnPositionX(position);
        }

        /// <summary>
        /// Records the return target and draw-turn X without moving the die.
        /// </summary>
        public void SetOriginalPosition(Vector3 position)
        {
            this.originalPosition = position;
            DiceMovement.SetDrawTurnPositionX(position);
        }

        public void SetOriginalPositionAsCurrentPosition()
        {
            originalPosition = transform.position;
        }

        /// <summary>
        /// Takes the current x and keeps the stored y. With original (2, 5) and the die now at x 7,
        /// the result is (7, 5).
        /// </summary>
        public void SetOriginalPositionAsCurrentPositionX()
        {
            originalPosition = new Vector2(transform.position.x, originalPosition.y);
        }

        public void SetOriginalDice(Dice originalDice)
        {
            this.originalDice = originalDice;
        }

        public void SetDice(Dice dice)
        {
            this.dice = dice;
        }

        /// <summary>
        /// Player dice read PlayerDiceHolder's modifiers. Companion and enemy dice read them from
        /// actionOwner's UnitsDiceActivation, so actionOwner must be set. Any other owner passes an
        /// empty list.
        /// </summary>
        public void UpdateActionValueModifier()
        {
            List<ActionValueModifier> diceActionValueModifiers = new List<ActionValueModifier>();

            if (diceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                diceActionValueModifiers = ReferenceSingleton<PlayerDiceManager>.Instance.PlayerDiceHolder.ActionValueModifiers;
            }
            else if (diceOwnerEnum == DiceOwnerEnum.COMPANION || diceOwnerEnum == DiceOwnerEnum.ENEMY)
            {
                diceActionValueModifiers = actionOwner.GetComponent<UnitsDiceActivation>().ActionValueModifiers;
            }

            actionFace.ToggleActionValueModifier(diceActionValueModifiers);
        }
    }
}
