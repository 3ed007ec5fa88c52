/*
 * Cancels a dice-choosing action. It tells listeners to clear their cast slots, closes the slot
 * canvas and blocks interaction. It then animates the action back to its place before telling the
 * action it was canceled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Astrea.BattleActions;
using GalreNia.Events;
using GalreNia.Variables;

namespace Astrea
{
    public class CancelActionButton : MonoBehaviour
    {
        #region Serialized Fields

        [Header("Components")]
        [SerializeField] private VoidEvent OnCancelDiceTargetCastSpaceInstance;
        [SerializeField] private VoidEvent OnCancelActionButtonPressed;
        [SerializeField] private Canvas chooseDiceSlotCanvas;
        [Header("Reference")]
        [SerializeField] private ActionInstanceReference actionInstanceReference;

        #endregion

        #region Public Functions

        #region Cancel Action Button Pressed
        
        /// <summary>
        /// The canvas is closed and NoInteractionState is set before anything animates, so no new
        /// input lands during the return. The two-frame wait runs on the shared CoroutineHandler,
        /// not on this component. After it, the action moves back and ActionCanceled fires only
        /// when that animation completes. Any dice still being dragged is dropped in the same
        /// delayed step.
        /// </summary>
        public void CancelActionButtonPressed()
        {
            OnCancelDiceTargetCastSpaceInstance.Raise();
            OnCancelActionButtonPressed.Raise();
            chooseDiceSlotCanvas.enabled = false;

            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.NoInteractionState, false, false);
            
            if(actionInstanceReference.Value is RuneInstance)
                (actionInstanceReference.Value as RuneInstance).ToggleOnDragCanvasLayerAndCamera(false);
                
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 2, () => {
                actionInstanceReference.Value.GoBackToOriginalPositionAnimation(true, () => {
                    (actionInstanceReference.Value.ActionFace.BattleAction as ChooseDiceAction).ActionCanceled();
                });
                ReferenceSingleton<InputManager>.Instance.CheckIfAnyDiceIsBeingDraggedAndCancelDrag();
            });
        }

        /// <summary>
        /// Joystick entry point; it behaves exactly like a mouse press.
        /// </summary>
        public void OnCancelActionButtonPressedJoystick()
        {
            CancelActionButtonPressed();
        }
        #endregion
        #endregion
    }
}
