using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Base of the dice pool panels where the player picks a die to destroy, duplicate or forge.
    /// While a confirm popup is open, or once the pick is confirmed, escape and back do nothing.
    /// </summary>
    public abstract class DestroyDuplicateForgeDicePoolPanel : DicePoolPanel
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

        public bool CanUseBackButton => canUseBackButton;
        public bool IsAnyOtherPanelOpened => isAnyOtherPanelOpened;

        public override void OnShowPoolCanvas(PlayerDiceInventoryData playerDiceInventoryData)
        {
            canUseBackButton = true;
            isAnyOtherPanelOpened = false;

            base.OnShowPoolCanvas(playerDiceInventoryData);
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
