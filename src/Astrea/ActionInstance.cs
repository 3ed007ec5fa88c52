using Astrea.GameStates;
using FMODUnity;
using GalreNia;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// A die or rune the player can pick up and cast. Picking it up during the choose-action state
    /// makes it the current action instance and enters the game state of its action's dice logic;
    /// cancelling sends it back and returns to the choose-action state.
    /// </summary>
    public abstract class ActionInstance : ZoomableInstance
    {
        [Header("Components Action Instance")]
        [SerializeField] protected ActionInstanceOutlineHandler actionInstanceOutlineHandler;
        [SerializeField] protected ActionInstanceTrailHandler actionInstanceTrailHandler;
        [SerializeField] protected Image actionFaceImage;

        [Header("End Drag Animation")]
        [SerializeField] protected float endDragAnimDuration;
        [SerializeField] protected AnimationCurve endDragAnimCurve;

        [Header("Can't Use Action Feedback")]
        [SerializeField] private EventReference cantUseActionSFX;

        protected GameObject actionOwner;
        protected DiceOwnerEnum diceOwnerEnum;
        protected bool actionEnabled;
        protected bool dragging;
        protected bool disableDiscard;
        protected bool isOnChooseActionState;

        private ActionInstanceData actionInstanceData;
        private Vector3 originalCastPosition;

        /// <summary>
        /// The face in use: the rolled face of a die, the rune of a rune slot.
        /// </summary>
        protected ActionFace actionFace => GetActionFace();

        public ActionFace ActionFace => GetActionFace();
        public GameObject ActionOwner => actionOwner;
        public DiceOwnerEnum DiceOwnerEnum => diceOwnerEnum;
        /// <summary>
        /// Where the instance was when it was picked up; the no-target cast range is measured from
        /// here.
        /// </summary>
        public Vector3 OriginalCastPosition => originalCastPosition;
        public bool ActionEnabled => actionEnabled;
        public bool Dragging => dragging;
        public bool DisableDiscard => disableDiscard;
        /// <summary>
        /// True from the dispose until the instance is back in place; feedback is skipped meanwhile.
        /// </summary>
        public bool Discarding { get; set; }

        protected abstract ActionFace GetActionFace();

        protected void InitializeActionInstance(ActionInstanceData actionInstanceData)
        {
            this.actionInstanceData = actionInstanceData;
            Discarding = false;
        }

        public void SetDragging(bool value)
        {
            dragging = value;
        }

        public void SetDisableDiscard(bool value)
        {
            disableDiscard = value;
        }

        public bool IsFollowingMouse()
        {
            return dragging;
        }

        /// <summary>
        /// Whether the instance can be picked up in gameStateToCheck, the current state when null.
        /// Also records whether that state is the choose-action state.
        /// </summary>
        protected bool CanDrag(GameState gameStateToCheck = null)
        {
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            GameState gameState = gameStateToCheck != null ? gameStateToCheck : gameStateManager.CurrentState;

            isOnChooseActionState = gameState == gameStateManager.ChooseActionState || gameState == gameStateManager.ChooseActionStateInspectOnly;

            if (!actionEnabled || Discarding || diceOwnerEnum == DiceOwnerEnum.ENEMY)
            {
                return false;
            }

            return actionInstanceData != null && actionInstanceData.PointAndClickDraggableStates.Contains(gameState);
        }

        /// <summary>
        /// Checks both conditions of the face's action (and of its second action); a failed check
        /// plays the can't-use feedback.
        /// </summary>
        protected bool ActionSelectedCheckConditionToBeCastedWithActionValue(bool playerHand)
        {
            bool canBeCasted = actionFace.BattleAction.CheckConditionToBeCasted(playerHand, diceOwnerEnum)
                && actionFace.BattleAction.CheckConditionToBeCasted(actionFace.ModifiedActionValue);

            if (canBeCasted && actionFace.EnableSecondAction && actionFace.SecondBattleAction != null)
            {
                canBeCasted = actionFace.SecondBattleAction.CheckConditionToBeCasted(playerHand, diceOwnerEnum)
                    && actionFace.SecondBattleAction.CheckConditionToBeCasted(actionFace.SecondModifiedActionValue);
            }

            if (!canBeCasted)
            {
                PlayCantUseActionFeedback();
            }

            return canBeCasted;
        }

        public void PlayCantUseActionFeedback()
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(cantUseActionSFX);
            actionInstanceOutlineHandler.Shake();
        }

        /// <summary>
        /// Makes this the current action instance and enters the game state of its dice logic.
        /// </summary>
        protected void ActionSelected()
        {
            originalCastPosition = transform.position;
            ReferenceSingleton<BattleHandler>.Instance.SetCurrentActionInstance(this);
            ReferenceSingleton<GameStateManager>.Instance.SetState(actionFace.BattleAction.DiceActionLogic.ActionGameState);
        }

        public virtual void StartFollowingMouse()
        {
            OnMouseExit();

            dragging = true;
            originalCastPosition = transform.position;
            actionFaceImage.raycastTarget = false;
            ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(false);
            actionInstanceTrailHandler.SpawnTrail();

            if (isOnChooseActionState)
            {
                ActionSelected();
            }
        }

        /// <summary>
        /// Cancels the drag: the instance goes back and, when it was being cast, the choose-action
        /// state returns.
        /// </summary>
        public virtual void StopFollowingMouse()
        {
            dragging = false;
            ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(true);
            CancelAction();
        }

        public virtual bool JoystickActionSelected()
        {
            actionInstanceTrailHandler.SpawnTrail();

            if (isOnChooseActionState)
            {
                ActionSelected();
            }

            return true;
        }

        public virtual void JoystickActionCanceled()
        {
            dragging = false;
            CancelAction();
        }

        private void CancelAction()
        {
            if (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance == this)
            {
                ReferenceSingleton<BattleHandler>.Instance.SetCurrentActionInstance(null);
            }

            GoBackToOriginalPositionAnimation(true);
            ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.NoFrame);
        }

        /// <summary>
        /// The drop was accepted and the action is about to be cast.
        /// </summary>
        public virtual void ActionDroppedOnBattleActionCastSpace()
        {
            dragging = false;
            ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(true);
            actionInstanceOutlineHandler.ToggleOutline(false);
            StoreTrail();
        }

        /// <summary>
        /// Subclasses move the instance back and call AfterGoBackToOriginalPositionAnimation when
        /// it arrives; meanwhile it cannot be clicked.
        /// </summary>
        public virtual void GoBackToOriginalPositionAnimation(bool returningToHandAfterDrag = false, System.Action afterGoBackToOriginalPositionAction = null)
        {
            dragging = false;
            actionFaceImage.raycastTarget = false;
        }

        public virtual void AfterGoBackToOriginalPositionAnimation(System.Action afterGoBackToOriginalPositionAction = null)
        {
            actionFaceImage.raycastTarget = true;
            afterGoBackToOriginalPositionAction?.Invoke();
            StoreTrail();
            // Back in place after a cancel (the cancel button blocks input meanwhile): the player
            // chooses again.
            ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.NoFrame);
        }

        /// <summary>
        /// The action was used. Subclasses clear Discarding once the instance is put away.
        /// </summary>
        public virtual void DisposeAction()
        {
            Discarding = true;
            dragging = false;
            ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(true);
            actionInstanceOutlineHandler.ToggleOutline(false);
        }

        public override void InitializeActionDescriptionPanel()
        {
            // The description reads this instance (for example whether it can be discarded).
            if (GameScenesUtils.IsBattleScene())
            {
                ReferenceSingleton<BattleHandler>.Instance.SetActionDescriptionActionInstance(this);
            }

            if (actionInstanceData != null && actionInstanceData.EnablePanelPosition)
            {
                actionDescriptionPanel.SetPosition(cameraEnum, actionInstanceData.ActionDescriptionPanelPosition);
            }
        }

        protected void StoreTrail()
        {
            actionInstanceTrailHandler.StoreTrail();
        }

        public void KillTrail()
        {
            actionInstanceTrailHandler.KillTrail();
        }
    }
}
