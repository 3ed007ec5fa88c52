/*
 * Shows a confirmation popup for a chosen forge. OnDiceFaceToForgeChosen receives a two-item list
 * (the original dice, then its forged copy), places the panel at the clicked face and previews the
 * reward face. ConfirmButton raises that same list through OnDiceFaceToForgeConfirm and fades the
 * popup back into the pool, while CancelButton raises OnCancelForge so listeners can roll back the
 * preview. The canChoose flag blocks any further choice until one of these exits runs.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using GalreNia;
using GalreNia.Events;
using UnityEngine.UI;
using GalreNia.Variables;

namespace Astrea
{
    public class ConfirmForgeDiceCanvas : ConfirmDestroyDuplicateForgeCanvas
    {
        [SerializeField] private VoidEvent OnCancelForge;

        [SerializeField] private ListDiceEvent OnDiceFaceToForgeConfirm;

        [SerializeField] private DiceFaceInstance2D diceFaceInstance;

        [SerializeField] private ForgeDiceRewardReference forgeDiceRewardReference;

        [SerializeField] private RectTransform transformPanel;

        [Header("Reference")] [SerializeField] private TransformReference selectedTransformReference;

        [Header("Forge Animation")] [SerializeField]
        private FloatReference delayToHideDicePanel;

        /// <summary>
        /// Re-enables dice preview joystick updates before raising the cancel event and reopening
        /// canChoose, then lets the base class close the popup.
        /// </summary>
        public override void CancelButton()
        {
            inputManager.ToggleUpdateDicePreviewJoystickInput(true);
            OnCancelForge.Raise();
            canChoose = true;
            base.CancelButton();
        }

        public override void ConfirmButton()
        {
            inputManager.DisableDicePreviewJoystickInput();
            // The call that disables all dice panel joystick input is delayed by
            // delayToHideDicePanel seconds and runs on the shared CoroutineHandler instead of on
            // this component.
            InvokeAlternatives.Invoke(CoroutineHandler.Instance, delayToHideDicePanel.Value, () =>
            {
                ReferenceSingleton<InputManager>.Instance.DisableAllDicePanelJoystickInput(true);
            });
            OnDiceFaceToForgeConfirm.Raise(dice);
            canChoose = true;
            fadeCanvasGroup.Fade(false, () =>
            {
                PoolHandler.Instance.StoreObject(gameObject);
            });
        }
        
        // Confirm dice face to forge with destroy duplicate dice pool panel
        private List<Dice> dice;
        private Dice oldDice;
        private Dice newDice;

        /// <summary>
        /// When false, OnDiceFaceToForgeChosen ignores new choices. Cancel, confirm and back set it
        /// to true again.
        /// </summary>
        private bool canChoose = true;

        public void OnDiceFaceToForgeChosen(List<Dice> dice)
        {
            if (!canChoose)
            {
                return;
            }

            canChoose = false;
            this.dice = dice;
            fadeCanvasGroup.Fade(true);
            Vector3 selectedTransformPosition = selectedTransformReference.value.position;
            // Only the x and y of the selected face's position are used, and z is fixed at -5.
            transformPanel.position =
                new Vector3(selectedTransformPosition.x, selectedTransformPosition.y, -5);
            oldDice = this.dice[0];
            newDice = this.dice[1];
            diceFaceInstance.Initialize(null, forgeDiceRewardReference.Value.DiceFace, CompendiumItemState.Discovered);
            ReferenceSingleton<InputManager>.Instance.InitializeConfirmDestroyDuplicateForgeRewardJoystickInput(this);
        }

        public void OnBackForgeDicePanelButtonPressed()
        {
            canChoose = true;
            PoolHandler.Instance.StoreObject(gameObject);
        }
    }
}
