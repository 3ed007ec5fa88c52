/*
 * Drives one rune's card in the runes panel. It fills the card's face from a Rune, slides the card
 * between a disabled and an enabled local position when toggled, and lets the player drag it
 * across a drag canvas. Both positions are captured three frames after Initialize, and the parent
 * holder one frame after OnEnable, so these must be set before the card is toggled or returned. A
 * drop on the cast space or a disposal returns the card to its saved slot in the holder. Disposal
 * also moves the rune's index from the active and refreshed sets into the used set of the player's
 * current runes.
 */
using GalreNia;
using GalreNia.Variables;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea.BattleActions
{
    public class RuneInstance : ActionInstance
    {
        [Header("Assets")]
        [SerializeField] private ActionInstanceData actionInstanceData;
        [Header("Activating Animation")]
        [SerializeField] private float moveAmount;
        /// <summary>
        /// This offset replaces moveAmount when the card is flagged as a no-condition rune, which
        /// the panel initializer does for slot 0.
        /// </summary>
        [SerializeField] private float noConditionRuneMoveAmount;
        [SerializeField] private float moveDuration;
        [SerializeField] private AnimationCurve moveCurve;
        [Header("Rune Instance Components")]
        [SerializeField] private RectTransform rect;
        [SerializeField] private ActionFaceInstance2D actionFaceInstance2D;
        [SerializeField] private PlayerCurrentRunes playerCurrentRunes;
        [SerializeField] private GameObjectReference playerGameObjectReference;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] protected CanvasReference dragCanvasReference;
        [SerializeField] private CameraReference mainCameraReference;
        [SerializeField] private CameraReference dicePreviewCameraReference;
        [SerializeField] private GameObject virtueEnableVFXPrefab;
        private Rune rune;
        /// <summary>
        /// Local positions relative to the holder. The enabled position sits above the disabled one
        /// by the chosen move amount.
        /// </summary>
        private Vector3 disabledPosition;
        private Vector3 enabledPosition;
        private Coroutine movementCoroutine;
        private bool isInitialized = false;
        private bool noConditionRune;
        private RunesPanel runesPanel;
        private Transform holder;
        /// <summary>
        /// The card's order among the holder's children, saved when selection starts and restored
        /// when the card returns.
        /// </summary>
        private int siblingIndex;
        private Vector2 pos;
        /// <summary>
        /// The return-to-slot animation. It is stopped on drop and on disposal so that it cannot
        /// reparent the card afterwards.
        /// </summary>
        private Coroutine dragOutCoroutine;
        /// <summary>
        /// Pooled VFX spawned when the card finishes sliding into its enabled position. It is
        /// returned to the pool after 3 seconds, or earlier if a drag starts.
        /// </summary>
        private GameObject runeInstanceEnabledVFX;

        public Rune Rune => rune;

        private void Update()
        {
            if (dragging)
            {
                // While dragging, the card follows the pointer on every frame.
                transform.position = GetRuneInstanceConvertedPosition();
            }
        }

        private Vector3 GetRuneInstanceConvertedPosition()
        {
            // The mouse position is converted into the drag canvas's local space using the
            // canvas's world camera, then transformed back to world space, so the card tracks the
            // pointer under that camera.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(dragCanvasReference.Value.transform as RectTransform, Input.mousePosition, dragCanvasReference.Value.worldCamera, out pos);
            return dragCanvasReference.Value.transform.TransformPoint(pos);
        }

        protected override void Awake()
        {
            base.Awake();
            InitializeActionInstance(actionInstanceData);
            disableDiscard = false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The parent is read one frame later. GoBackToOriginalPositionAnimation and
            // DisposeAction reparent the card to this holder.
            InvokeAlternatives.InvokeAfterFrame(this, delegate { holder = transform.parent; });
        }

        public void Initialize(Rune rune, RunesPanel runesPanel, bool noConditionRune = false)
        {
            // The card starts disabled, with a greyed face. OnToggleActionButton enables it later.
            actionEnabled = false;
            this.runesPanel = runesPanel;
            this.noConditionRune = noConditionRune;
            actionFaceInstance2D.Initialize(rune.BattleAction, rune.ValueText(rune.ModifiedActionValue), rune.ActionValueModifier > 0, CompendiumItemState.Discovered);
            actionFaceInstance2D.ToggleActionFace(false, new Color(0.7f, 0.7f, 0.7f, 1f));
            actionOwner = playerGameObjectReference.value;
            diceOwnerEnum = DiceOwnerEnum.PLAYER;
            ResetScale();
            this.rune = rune;
            actionInstanceOutlineHandler.UpdateOutlineAndMustUse();
            dragging = false;

            // Three frames later, the current local position becomes the disabled position and the
            // enabled position is derived from it. A toggle before then slides toward zero
            // vectors.
            InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, delegate
            {
                disabledPosition = transform.localPosition;
                InitializeEnabledPosition(noConditionRune);
            });
        }

        public void InitializeEnabledPosition(bool noConditionRune = false)
        {
            Vector3 outOfScreenClipIfNoConditionForRune;
            if (noConditionRune)
            {
                // For example, local y 0 with noConditionRuneMoveAmount 50 gives an enabled y of
                // 50. Other runes use moveAmount instead.
                outOfScreenClipIfNoConditionForRune = transform.localPosition + noConditionRuneMoveAmount * Vector3.up;
                SetEnabledPosition(outOfScreenClipIfNoConditionForRune);
                return;
            }
            Vector3 outOfScreenClipForRune = transform.localPosition + moveAmount * Vector3.up;
            SetEnabledPosition(outOfScreenClipForRune);
        }

        public void SetEnabledPosition(Vector3 value)
        {
            enabledPosition = value;
        }

        private bool RuneActionSelectedCheck()
        {
            // Selection fails if the base class forbids dragging, or, in the choose-action state,
            // if the rune's value does not meet its cast condition.
            if (!CanDrag(null))
            {
                return false;
            }

            if (isOnChooseActionState && !ActionSelectedCheckConditionToBeCastedWithActionValue(false))
            {
                return false;
            }

            // The sibling index is saved before the card moves onto the drag canvas, so it can be
            // reinserted in the same slot.
            siblingIndex = transform.GetSiblingIndex();
            transform.SetParent(dragCanvasReference.Value.transform);
            return true;
        }

        public override void StartFollowingMouse()
        {
            if (!RuneActionSelectedCheck())
                return;

            base.StartFollowingMouse();

            // The enabled VFX goes back to the pool as soon as dragging begins, without waiting
            // for its timed return.
            if (runeInstanceEnabledVFX != null)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(runeInstanceEnabledVFX);
                runeInstanceEnabledVFX = null;
            }
        }

        public override void ActionDroppedOnBattleActionCastSpace()
        {
            (actionInstanceOutlineHandler as RuneInstanceOutlineHandler).RemoveHighlightRuneInstance();
            ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition(null);

            base.ActionDroppedOnBattleActionCastSpace();
            // Any return animation is stopped so it cannot reparent the card after the drop. The
            // drag canvas is then pointed back at the main camera.
            if (dragOutCoroutine != null) StopCoroutine(dragOutCoroutine);
            ToggleOnDragCanvasLayerAndCamera(true);
        }

        public void ToggleOnDragCanvasLayerAndCamera(bool mainCamera)
        {
            // True selects the main camera and layer 5, and false selects the dice preview camera
            // and layer 10.
            dragCanvasReference.Value.worldCamera = mainCamera ? mainCameraReference.value : dicePreviewCameraReference.value;
            dragCanvasReference.Value.gameObject.layer = mainCamera ? 5 : 10;
        }

        public void HighlightRuneInstance()
        {
            (actionInstanceOutlineHandler as RuneInstanceOutlineHandler).HighlightRuneInstance();
        }

        public void RemoveHighlightRuneInstance()
        {
            (actionInstanceOutlineHandler as RuneInstanceOutlineHandler).RemoveHighlightRuneInstance();
        }

        public override bool JoystickActionSelected()
        {
            // Joystick selection passes through the same checks and reparenting as a mouse drag.
            if (!RuneActionSelectedCheck())
            {
                return false;
            }

            return base.JoystickActionSelected();
        }

        public override void GoBackToOriginalPositionAnimation(bool returningToHandAfterDrag = false, Action afterGoBackToOriginalPositionAction = null)
        {
            base.GoBackToOriginalPositionAnimation(returningToHandAfterDrag, afterGoBackToOriginalPositionAction);

            Vector3 startPosition = transform.position;
            // The enabled position is converted to world space through the holder. The main
            // camera's x is subtracted for the animated path and added back once the card is
            // parented to the holder again.
            Vector3 targetPosition = holder.TransformPoint(enabledPosition) - Vector3.right * mainCameraReference.value.transform.position.x;

            if (dragOutCoroutine != null) StopCoroutine(dragOutCoroutine);
            dragOutCoroutine = StartCoroutine(CoroutineUtility.CurveRoutine(
                endDragAnimDuration,
                endDragAnimCurve,
                delegate (float t, float v) { transform.position = Vector3.Lerp(startPosition, targetPosition, v); },
                delegate
                {
                    transform.SetParent(holder);
                    // Restores the slot order saved when selection started, so cards in the holder
                    // keep their sequence.
                    transform.SetSiblingIndex(siblingIndex);
                    transform.position = transform.position + Vector3.right * mainCameraReference.value.transform.position.x;
                    AfterGoBackToOriginalPositionAnimation(afterGoBackToOriginalPositionAction);
                },
                false
            ));
        }

        public override void AfterGoBackToOriginalPositionAnimation(Action afterGoBackToOriginalPositionAction = null)
        {
            base.AfterGoBackToOriginalPositionAnimation(afterGoBackToOriginalPositionAction);
            actionInstanceOutlineHandler.ToggleOutline(true, true);
            dragOutCoroutine = null;
        }

        public void OnToggleActionButton(bool toggle)
        {
            // Nothing happens if the card is already in the requested state with no slide running.
            // A running slide is instead interrupted and restarted from the current position.
            if (actionEnabled == toggle && movementCoroutine == null)
            {
                return;
            }

            if (!isInitialized)
            {
                isInitialized = true;
            }

            actionInstanceOutlineHandler.ToggleOutline(toggle, true);
            // The card counts as disabled for the whole slide and takes the requested state only
            // when the slide finishes.
            actionEnabled = false;
            actionFaceInstance2D.ToggleActionFace(toggle, new Color(0.7f, 0.7f, 0.7f, 1f));

            Vector3 startPosition = transform.localPosition;
            Vector3 targetPosition = toggle ? enabledPosition : disabledPosition;

            if (movementCoroutine != null) { StopCoroutine(movementCoroutine); movementCoroutine = null; }
            movementCoroutine = StartCoroutine(CoroutineUtility.CurveRoutine(
                moveDuration,
                moveCurve,
                delegate (float t, float v) { rect.localPosition = Vector3.Lerp(startPosition, targetPosition, v); },
                delegate
                {
                    // VFX is spawned only when enabling, in a battle scene, with VFX turned on. A
                    // later drag or the 3-second timer returns it to the pool.
                    if (toggle && GameScenesUtils.IsBattleScene() && ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
                    {
                        runeInstanceEnabledVFX = ReferenceSingleton<VFXHandler>.Instance.GetVFX(virtueEnableVFXPrefab, transform.position, transform, 0f);
                        InvokeAlternatives.Invoke(this, 3f, delegate
                        {
                            if (runeInstanceEnabledVFX != null)
                            {
                                ReferenceSingleton<PoolHandler>.Instance.StoreObject(runeInstanceEnabledVFX);
                                runeInstanceEnabledVFX = null;
                            }
                        });
                    }
                    movementCoroutine = null;
                    StoreTrail();
                    actionEnabled = toggle;
                },
                false));
        }

        public override void DisposeAction()
        {
            playerCurrentRunes.ActivateCodexOfBurdenOmen();
            base.DisposeAction();
            if (dragOutCoroutine != null) StopCoroutine(dragOutCoroutine);
            // Reparenting and the slide back to the disabled position run a frame after the base
            // disposal, reusing the saved sibling index.
            InvokeAlternatives.InvokeAfterFrame(this, delegate
            {
                transform.SetParent(holder);
                transform.SetSiblingIndex(siblingIndex);
                OnToggleActionButton(false);
            });
            // The discarding flag is cleared only after a full slide duration has passed.
            InvokeAlternatives.Invoke(this, moveDuration, delegate { Discarding = false; });
            runesPanel.ToggleRuneSlotSprite(false, rune.index);
            actionInstanceTrailHandler.KillTrail();
            // Bookkeeping is keyed by the rune's index, so the index must match the rune's slot in
            // the panel.
            playerCurrentRunes.usedRuneIndexes.Add(rune.index);
            playerCurrentRunes.activeRuneIndexes.Remove(rune.index);
            playerCurrentRunes.refreshedRuneIndexes.Remove(rune.index);
            (actionInstanceOutlineHandler as RuneInstanceOutlineHandler).RemoveHighlightRuneInstance();
        }

        protected override ActionFace GetActionFace()
        {
            return rune;
        }

        public override void InitializeActionDescriptionPanel()
        {
            base.InitializeActionDescriptionPanel();
            string actionDescriptionTitle = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("Virtue");
            actionDescriptionPanel.Initialize(rune, actionDescriptionTitle, null, true, false);
        }

        public void UpdateActionFace()
        {
            // Rebuilds the face from the rune's current modified value, passing whether its
            // modifier is positive, for use after the rune changes.
            actionFaceInstance2D.Initialize(rune.BattleAction, rune.ValueText(rune.ModifiedActionValue), rune.ActionValueModifier > 0, CompendiumItemState.Discovered);
        }

        public void ToggleActionFace(bool toggle)
        {
            actionFaceInstance2D.ToggleActionFace(toggle, new Color(0.7f, 0.7f, 0.7f, 1f));
        }
    }
}
