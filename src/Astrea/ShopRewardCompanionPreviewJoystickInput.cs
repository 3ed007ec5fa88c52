using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Inspecting a sentinel card of a shop, a reward or the run statistics with the gamepad. A
    /// card that shows the sentinel hands the input to the sentinel's effects; a card that shows
    /// its die hands it to the dice preview input. The owning screen calls DetailButtonInput every
    /// frame while it inspects, and cancel or inspect ends it.
    /// </summary>
    public class ShopRewardCompanionPreviewJoystickInput : BaseJoystickInput
    {
        [ShowNonSerializedField] private bool isInspecting;

        private CompanionRewardInstance companionRewardInstance;
        private UnitEffectsJoystickInput unitEffectsJoystickInput;

        protected override ZoomableInstance GetCurrentZoomableInstance()
        {
            return companionRewardInstance ? companionRewardInstance.GetComponentInChildren<ZoomableInstance>() : null;
        }

        public void OnDetailButtonUp(ZoomableInstance zoomableInstance, bool showingCompanion, bool runStats)
        {
            companionRewardInstance = zoomableInstance.GetComponentInParent<CompanionRewardInstance>();
            if (companionRewardInstance == null)
            {
                companionRewardInstance = zoomableInstance.GetComponentInChildren<CompanionRewardInstance>();
            }
            if (companionRewardInstance == null) return;

            unitEffectsJoystickInput = companionRewardInstance.CompanionInitializer.GetComponent<UnitEffectsJoystickInput>();

            if (showingCompanion)
            {
                if (unitEffectsJoystickInput)
                {
                    unitEffectsJoystickInput.Enable();
                }
            }
            else
            {
                DicePreview dicePreview = companionRewardInstance.GetComponentInChildren<DicePreview>();
                if (dicePreview)
                {
                    inputManager.InitializeDicePreviewJoystickInput(false, dicePreview, true, null, false, unitEffectsJoystickInput);
                }
            }

            isInspecting = true;
        }

        /// <summary>
        /// Returns true while the card stays inspected and the frame's input belongs to it.
        /// </summary>
        public bool DetailButtonInput(ZoomableInstance zoomableInstance, bool showingCompanion, bool runStats)
        {
            if (!isInspecting)
                return false;

            if (inputManager.GetCancelButtonUp() || inputManager.GetInspectButtonUp())
            {
                DisableInspect(showingCompanion, runStats, companionRewardInstance, unitEffectsJoystickInput);
                return false;
            }

            return true;
        }

        public void DisableInspect(bool showingCompanion, bool runStats, CompanionRewardInstance companionRewardInstance, UnitEffectsJoystickInput unitEffectsJoystickInput)
        {
            if (showingCompanion)
            {
                if (unitEffectsJoystickInput)
                {
                    unitEffectsJoystickInput.Disable();
                }
            }
            else
            {
                inputManager.DisableDicePreviewJoystickInput(false);
            }

            isInspecting = false;
            this.companionRewardInstance = null;
            this.unitEffectsJoystickInput = null;
        }
    }
}
