using UnityEngine;
using Rewired;
using Astrea;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

namespace GalreNia
{
    /// <summary>
    /// Left disabled until Initialize runs, so Update only polls input while a dropdown is open.
    /// </summary>
    public class DropdownJoystickInput : MonoBehaviour
    {
        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        private TMP_Dropdown tmpDropdown;


        // ----------------------------------------------------------------

        public void Initialize(TMP_Dropdown tmpDropdown)
        {
            this.tmpDropdown = tmpDropdown;

            // Open dropdown
            tmpDropdown.Show();

            // Toggles are collected after Show, which is the point where the option items exist as
            // children.
            Toggle[] children = tmpDropdown.GetComponentsInChildren<Toggle>();

            // Enable script, allowing Update() to be called
            this.enabled = true;
            // Selection is deferred one frame so the newly shown items are ready before
            // EventSystem selects the first one.
            InvokeAlternatives.InvokeAfterFrame(this, delegate {
                // Needs at least one option; First on an empty array throws.
                EventSystem.current.SetSelectedGameObject(children.First().gameObject);

                // In case there is only one option, remove all navigation (auto selected by eventsystem)
                if (children.Length == 1)
                {
                    // With a single option, navigation is turned off so moving the stick cannot
                    // leave the only item.
                    Navigation nav = new Navigation();
                    nav.mode = Navigation.Mode.None;
                    children.First().navigation = nav;
                }
            });
            
            // Remove highlight so previous instance highlight doesn't highlight these dropdown buttons...
            inputManager.FadeHighlight(null);
        }

        // Check if player has pressed select or cancel button
        void Update()
        {
            // Closing is triggered on button release, not on press.
            if(inputManager.GetSelectButtonUp() || inputManager.GetCancelButtonUp())
            {
                DisableDropdownInput();
            }
        }

        // ----------------------------------------------------------------

        private void DisableDropdownInput()
        {
            // Selection is cleared before control returns to the dropdown's ZoomableInstance.
            EventSystem.current.SetSelectedGameObject(null);
            if(tmpDropdown)
            {
                inputManager.MoveToNextZoomableInstance(tmpDropdown.GetComponent<ZoomableInstance>());
            }
            this.enabled = false;
        }

        public void HideAndDisableInputDropdown()
        {
            // The dropdown may be unset or destroyed; input is still released either way.
            if(tmpDropdown)
            {
                tmpDropdown.Hide();
            }

            DisableDropdownInput();
        }
    }
}
