/*
 * Settings tab for input. A dropdown picks the control mode, where index 1 means keyboard or
 * joystick and any other index means mouse, and a ControlMapperManager shows the bindings for that
 * mode. currentControlsIndex is the committed mode and cacheControlsIndex the pending pick.
 * OnValueChanged only updates the pending pick and refreshes the mapper, SaveSettings commits it
 * and applies it to InputManager, and ResetSettings reloads the bindings and moves the dropdown
 * back. On a Steam Deck a different option list is used, and in the battle scene the dropdown is
 * locked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Steamworks;
using GalreNia;
using TMPro;
using UnityEngine.Localization;

namespace Astrea
{
    public class CanvasControls : MonoBehaviour
    {
        [Header("Save System")]
        [SerializeField] private SaveSystem saveSystem;

        [Header("Components")]
        [SerializeField] private GameObject lockedControlsIcon;

        [SerializeField] private TMP_Dropdown dropDownLocalizer;

        [SerializeField] private DropdownLocalizer controlsDropdownHandler;

        [SerializeField] private Canvas controlsCanvas;

        [SerializeField] private Transform horizontalButtonsTransform;

        [Header("Control Mapper")]
        [SerializeField] private ControlMapperManager controlMapperManager;
        public ControlMapperManager ControlMapperManager => controlMapperManager;

        [Header("Dropdown Options")]
        [SerializeField] private List<LocalizedString> dropdownJoystickAndKeyboardAndMouse;

        [SerializeField] private List<LocalizedString> dropdownJoystickAndMouse;

        private int currentControlsIndex;
        private int cacheControlsIndex;

        public void Initialize()
        {
            VerifyScene();

            // SteamUtils is only queried after SteamManager reports it initialized.
            if (SteamManager.Initialized && SteamUtils.IsSteamRunningOnSteamDeck())
            {
                controlsDropdownHandler.SetDroptdownOptions(dropdownJoystickAndMouse);
            }
            else
            {
                controlsDropdownHandler.SetDroptdownOptions(dropdownJoystickAndKeyboardAndMouse);
            }

            // Options are set before the localizer initializes, and the mapper initializes before
            // LoadDropdown refreshes it.
            controlsDropdownHandler.Initialize();

            controlMapperManager.Initialize();

            LoadDropdown();

            // The committed mode is applied through a coroutine that waits for the joystick input
            // module. OnValueChanged then aligns the pending index and mapper with the committed
            // one.
            ReferenceSingleton<CoroutineHandler>.Instance.Run(ChangeControlRoutine(currentControlsIndex));
            OnValueChanged(currentControlsIndex);
        }

        public void LoadDropdown(bool onlyVisual = false)
        {
            // Without a saved key, currentControlsIndex keeps its current value, which is 0 on the
            // first load.
            if (saveSystem.HasControlsSaveKey())
            {
                currentControlsIndex = saveSystem.LoadControls();
            }

            cacheControlsIndex = currentControlsIndex;

            // With onlyVisual the dropdown changes silently; assigning value instead fires its
            // onValueChanged.
            if (onlyVisual)
            {
                dropDownLocalizer.SetValueWithoutNotify(currentControlsIndex);
            }
            else
            {
                dropDownLocalizer.value = currentControlsIndex;
            }

            RefreshControlMapper();
        }

        private void VerifyScene()
        {
            if (SceneManager.GetActiveScene().buildIndex == GameScenesUtils.BATTLE_SCENE)
            {
                DeactivateControls();
            }
            else
            {
                ActivateControls();
            }
        }

        private void ActivateControls()
        {
            dropDownLocalizer.interactable = true;
            lockedControlsIcon.SetActive(false);
        }

        private void DeactivateControls()
        {
            dropDownLocalizer.interactable = false;
            lockedControlsIcon.SetActive(true);
        }

        /// <summary>
        /// Uses the pending index: 1 maps to KeyboardOrJoystick, and 0 or any other value maps to
        /// Mouse.
        /// </summary>
        public void RefreshControlMapper()
        {
            if (cacheControlsIndex == 1)
            {
                controlMapperManager.RefreshControlMapper(ControlMapperManager.CategoryEnum.KeyboardOrJoystick);
            }
            else
            {
                controlMapperManager.RefreshControlMapper(ControlMapperManager.CategoryEnum.Mouse);
            }
        }

        /// <summary>
        /// Bindings are saved first. The mode switch is deferred until the joystick input module
        /// exists.
        /// </summary>
        public void SaveSettings()
        {
            controlMapperManager.Save();
            currentControlsIndex = cacheControlsIndex;
            saveSystem.SaveControls(currentControlsIndex);
            ReferenceSingleton<CoroutineHandler>.Instance.Run(ChangeControlRoutine(currentControlsIndex));
        }

        /// <summary>
        /// Reloads the bindings and updates the icon buttons for the pending category, passing true
        /// only for mouse. The dropdown moves back only when the pending mode differs from the
        /// committed one.
        /// </summary>
        public void ResetSettings()
        {
            controlMapperManager.Load();

            if (cacheControlsIndex == 1)
            {
                controlMapperManager.UpdateAllIconButtons(ControlMapperManager.CategoryEnum.KeyboardOrJoystick, false);
            }
            else
            {
                controlMapperManager.UpdateAllIconButtons(ControlMapperManager.CategoryEnum.Mouse, true);
            }

            if (currentControlsIndex != cacheControlsIndex)
            {
                dropDownLocalizer.value = currentControlsIndex;
            }
        }

        public void ControlsTabPressed()
        {
            controlsCanvas.gameObject.SetActive(true);
            controlsCanvas.enabled = true;
            controlMapperManager.Show();
            // The mapper's defaults button is reparented into this tab's button row each time the
            // tab opens.
            controlMapperManager.SetDefaultsButtonParent(horizontalButtonsTransform);
        }

        public void OtherTabPressed()
        {
            controlsCanvas.gameObject.SetActive(false);
            controlsCanvas.enabled = false;
            controlMapperManager.Hide();
        }

        public void OnValueChanged(int value)
        {
            cacheControlsIndex = value;
            RefreshControlMapper();
        }

        private IEnumerator ChangeControlRoutine(int value)
        {
            // WaitUntil polls every frame until InputManager has a joystick input module, so the
            // switch may happen several frames later.
            yield return new WaitUntil(() => { return ReferenceSingleton<InputManager>.Instance.HasInputModuleForJoystick(); });

            if (value == 1)
            {
                ReferenceSingleton<InputManager>.Instance.ChangeToKeyboardOrJoystick();
            }
            else
            {
                ReferenceSingleton<InputManager>.Instance.ChangeToMouse();
            }
        }
    }
}
