/*
 * Handles the cast button while dice are being picked for an action. The button is enabled by the
 * slot events and disabled on cancel. Casting closes the slot canvas, stores the slot instances
 * and passes control to the dice-target cast state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Astrea.BattleActions;
using GalreNia.Events;
using GalreNia.Variables;

namespace Astrea
{
    public class CastButton : MonoBehaviour
    {
        #region Serialized Fields
        [Header("Events")]
        [SerializeField] private VoidEvent OnStoreDiceTargetCastSpaceInstance;
        [SerializeField] private VoidEvent OnCastDiceButtonPressed;

        [Header("References")]
        [SerializeField] private ActionInstanceReference actionInstanceReference;
        [SerializeField] private GameStates.DiceTargetCastState diceTargetCastState;

        [Header("Components")]
        [SerializeField] private Button button;
        [SerializeField] private Canvas chooseDiceSlotCanvas;
        #endregion

        #region Public Functions

        #region Cast Button Pressed
        /// <summary>
        /// A joystick press is ignored while the button is not interactable. The hovered zoomable
        /// gets OnMouseExit first, so its zoom does not outlive the cast.
        /// </summary>
        public void OnCastActionButtonPressedJoystick()
        {
            if (button.interactable)
            {
                ReferenceSingleton<InputManager>.Instance.CurrentZoomableInstance.OnMouseExit();
                CastButtonPressed();
            }
        }
        
        public void OnToggleCastButton(bool value)
        {
            button.interactable = value;
        }
        
        public void OnCancelDiceTargetCastSpaceInstance()
        {
            button.interactable = false;
        }
                
        /// <summary>
        /// Any drag is canceled before the slots are stored, so a held dice is not left mid-drag.
        /// The button is disabled at once, which stops a second cast. The store event is raised
        /// before the cast event, and ActionCasted runs last.
        /// </summary>
        public void CastButtonPressed()
        {
            ReferenceSingleton<InputManager>.Instance.CheckIfAnyDiceIsBeingDraggedAndCancelDrag();

            if(actionInstanceReference.Value is RuneInstance)
                (actionInstanceReference.Value as RuneInstance).ToggleOnDragCanvasLayerAndCamera(false);

            chooseDiceSlotCanvas.enabled = false;
            button.interactable = false;
            OnStoreDiceTargetCastSpaceInstance.Raise();
            OnCastDiceButtonPressed.Raise();
            diceTargetCastState.ActionCasted();
        }
        #endregion

        #endregion
    }
}
