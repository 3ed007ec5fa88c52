using System;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// The dice pool panel where the player picks a die to destroy or duplicate, and the base of
    /// the forge's. While a confirm popup is open, or once the pick is confirmed, escape and back
    /// do nothing.
    /// </summary>
    public class DestroyDuplicateForgeDicePoolPanel : DicePoolPanel
    {
        /// <summary>
        /// Cleared by a subclass once the pick is confirmed, so the player cannot leave after the
        /// dice have changed.
        /// </summary>
        protected bool canUseBackButton = true;

        /// <summary>
        /// Set while a popup above this panel (the confirm canvas) is open.
        /// </summary>
        protected bool isAnyOtherPanelOpened;

        public override void OnShowPoolCanvas(PlayerDiceInventoryData playerDiceInventoryData)
        {
            canUseBackButton = true;
            isAnyOtherPanelOpened = false;

            base.OnShowPoolCanvas(playerDiceInventoryData);
        }

        /// <summary>
        /// The joystick confirm on a die's card does what a click on it does: the die goes to the
        /// confirm canvas.
        /// </summary>
        protected override Action<DicePreview> GetJoystickConfirmButtonAction()
        {
            return (DicePreview dicePreview) => dicePreview.GetComponent<Button>().onClick.Invoke();
        }

        public override void OnEscapePress()
        {
            if (!canUseBackButton || isAnyOtherPanelOpened)
            {
                return;
            }

            base.OnEscapePress();
        }
    }
}
