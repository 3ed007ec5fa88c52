using System.Collections.Generic;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the upper HUD on screens outside the battle (rewards, shops). The
    /// screen's driver asks it first every frame through Execute: the HUD shortcuts (dice pool,
    /// sentinels, map) and, while the HUD has the focus, its own navigation are handled here.
    /// Moving up from the screen's top row enters the HUD; down or cancel gives the focus back.
    /// </summary>
    public class UpperHUDJoystickInput : BaseJoystickInput
    {
        [Header("Upper HUD")]
        [SerializeField] private int totalBlessingByLine = 5;

        [Header("Buttons")]
        [SerializeField] private ZoomableInstanceReference dicePoolButtonZoomableInstanceReference;
        [SerializeField] private ZoomableInstanceReference companionPreviewButtonZoomableInstanceReference;
        [SerializeField] private ZoomableInstanceReference mapButtonZoomableInstanceReference;

        [Header("Events")]
        [SerializeField] private BoolEvent onToggleUpperHUDJoystickGlyphEvent;

        private BaseJoystickInput owner;
        private readonly List<ZoomableInstance> upperHUDZoomableInstances = new List<ZoomableInstance>();
        [ShowNonSerializedField] private int currentIndex = -1;
        [ShowNonSerializedField] private bool joystickInteraction;
        [ShowNonSerializedField] private bool mapOn;

        public int TotalBlessingByLine => totalBlessingByLine;
        public bool MapOn => mapOn;
        public BoolEvent OnToggleUpperHUDJoystickGlyphEvent => onToggleUpperHUDJoystickGlyphEvent;

        protected override ZoomableInstance GetCurrentZoomableInstance()
        {
            return GetCurrentZoomableInstanceUpperHUD();
        }

        /// <summary>
        /// Null while the focus is on the screen rather than on the HUD.
        /// </summary>
        public ZoomableInstance GetCurrentZoomableInstanceUpperHUD()
        {
            if (currentIndex < 0 || currentIndex >= upperHUDZoomableInstances.Count)
                return null;

            return upperHUDZoomableInstances[currentIndex];
        }

        /// <summary>
        /// owner is the screen driver the focus goes back to when the HUD is left.
        /// </summary>
        public void Initialize(BaseJoystickInput owner, bool startOnUpperHUD)
        {
            this.owner = owner;
            currentIndex = -1;

            onToggleUpperHUDJoystickGlyphEvent.Raise(true);

            if (startOnUpperHUD)
            {
                EnterUpperHUD();
            }
        }

        public void SetJoystickInteraction(bool value)
        {
            joystickInteraction = value;

            if (!value && GetCurrentZoomableInstanceUpperHUD())
            {
                CurrentZoomableInstanceOnMouseOverExit(false);
                currentIndex = -1;
            }
        }

        /// <summary>
        /// Listener of the map toggle event.
        /// </summary>
        public void OnToggleMap(bool value)
        {
            mapOn = value;
        }

        /// <summary>
        /// Moves the focus onto the HUD: the left block, the blessings, then the right buttons.
        /// </summary>
        public void EnterUpperHUD()
        {
            upperHUDZoomableInstances.Clear();
            upperHUDZoomableInstances.AddRange(inputManager.GetLeftUpperHUDHorizontalList());
            upperHUDZoomableInstances.AddRange(inputManager.GetRightUpperHUDHorizontalList());
            upperHUDZoomableInstances.RemoveAll(zoomableInstance => !zoomableInstance || !zoomableInstance.gameObject.activeInHierarchy);

            if (upperHUDZoomableInstances.Count == 0) return;

            currentIndex = 0;
            CurrentZoomableInstanceOnMouseOverExit(true);
        }

        private void LeaveUpperHUD()
        {
            CurrentZoomableInstanceOnMouseOverExit(false);
            currentIndex = -1;

            if (owner)
            {
                owner.OnAfterResumePressed();
            }
        }

        /// <summary>
        /// Returns true when the HUD used this frame's input, so the screen skips it.
        /// </summary>
        public bool Execute()
        {
            if (!joystickInteraction)
                return false;

            if (inputManager.GetMapButtonUp())
            {
                inputManager.OnMouseRightClickPreviewDice.TryTurnOffDicePreview();
                mapButtonZoomableInstanceReference.Value.GetComponent<MapButton>().OnClickMapButton();
                return true;
            }

            if (inputManager.GetDicePoolButtonUp())
            {
                ClickButton(dicePoolButtonZoomableInstanceReference.Value);
                return true;
            }

            if (inputManager.GetSentinelsButtonUp())
            {
                ClickButton(companionPreviewButtonZoomableInstanceReference.Value);
                return true;
            }

            if (!GetCurrentZoomableInstanceUpperHUD())
                return false;

            if (inputManager.GetCancelButtonUp() || inputManager.GetVerticalAxisDown())
            {
                LeaveUpperHUD();
                return true;
            }

            if (inputManager.GetSelectButtonUp())
            {
                ZoomableInstance currentZoomableInstance = GetCurrentZoomableInstanceUpperHUD();
                if (currentZoomableInstance is MouseOverButtons)
                {
                    (currentZoomableInstance as MouseOverButtons).ClickButton();
                }
                else
                {
                    ClickButton(currentZoomableInstance);
                }
                return true;
            }

            int step = 0;
            if (inputManager.GetHorizontalAxisRight())
                step = 1;
            else if (inputManager.GetHorizontalAxisLeft())
                step = -1;

            if (step != 0)
            {
                int newIndex = Mathf.Clamp(currentIndex + step, 0, upperHUDZoomableInstances.Count - 1);
                if (newIndex != currentIndex)
                {
                    CurrentZoomableInstanceOnMouseOverExit(false);
                    currentIndex = newIndex;
                    CurrentZoomableInstanceOnMouseOverExit(true);
                }
            }

            // Up on the HUD goes nowhere, but it is still the HUD's input.
            return true;
        }
    }
}
