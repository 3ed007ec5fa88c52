/*
 * Shows a fading analytics consent prompt and lets a joystick move between its buttons by driving
 * each option's hover state, while mouse users click the buttons directly.
 * OnEnterAnalyticsAgreementPanel fades the panel in and, one frame later, sets isMenuActive so
 * Update starts polling input; the yes and no handlers store the choice through SaveSystem, raise
 * the exit event and fade the panel out, which clears isMenuActive again. Every hover change goes
 * through the ZoomableInstance at currentIndex, and every selection invokes the Button found on
 * that same object, so zoomableInstances and buttons must share indices.
 */
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class AnalyticsAgreementPanel : MonoBehaviour
    {
        [Header("Save System")]
        [SerializeField] private SaveSystem saveSystem;

        [Header("Components")]
        [SerializeField] private ZoomableInstance[] zoomableInstances;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;

        [Header("Events")]
        [SerializeField] private VoidEvent OnExitAnalyticsAgreementPanel;
        /// <summary>
        /// Filled in Awake from zoomableInstances, so buttons[i] is the Button on the same object
        /// as zoomableInstances[i].
        /// </summary>
        private Button[] buttons;

        private bool isMenuActive;
        /// <summary>
        /// Index of the highlighted option, kept between 0 and zoomableInstances.Length - 1 by the
        /// clamping in PreviousOption and NextOption.
        /// </summary>
        private int currentIndex;

        private void Awake()
        {
            buttons = new Button[zoomableInstances.Length];
            for(var i = 0; i < zoomableInstances.Length; i++)
            {
                buttons[i] = zoomableInstances[i].GetComponent<Button>();
            }
        }

        private void Update()
        {
            // With an InputManager present and no joystick in use, navigation is left to the mouse
            // and nothing is polled here.
            if(ReferenceSingleton<InputManager>.Instance && !ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                return;
            }

            if (!isMenuActive)
            {
                return;
            }

            HandleItems();
        }

        private void ResetToFirstOption()
        {
            // The old option is unhighlighted before the index moves, so only one option shows the
            // hover state at a time.
            MouseExitOption(currentIndex);
            currentIndex = 0;
            MouseOverOption(currentIndex);
        }

        private void HandleItems()
        {
            if (ReferenceSingleton<InputManager>.Instance.GetHorizontalAxisLeft())
            {
                PreviousOption();
            }

            else if (ReferenceSingleton<InputManager>.Instance.GetHorizontalAxisRight())
            {
                NextOption();
            }

            else if (ReferenceSingleton<InputManager>.Instance.GetSelectButtonUp())
            {
                // The highlight is removed before the button's onClick runs.
                MouseExitOption(currentIndex);
                SelectOption(currentIndex);
            }

            else if (ReferenceSingleton<InputManager>.Instance.GetCancelButtonUp())
            {
                ResetToFirstOption();
            }

            else if (ReferenceSingleton<InputManager>.Instance.GetStartButtonUp())
            {
                // Start always confirms the first option: with currentIndex 1 it moves the
                // highlight back to 0 and then clicks buttons[0].
                ResetToFirstOption();
                SelectOption(currentIndex);
            }
        }

        private void PreviousOption()
        {
            MouseExitOption(currentIndex);
            currentIndex--;
            // Clamps rather than wraps, so pressing left on option 0 keeps it at 0.
            if (currentIndex < 0)
            {
                currentIndex = 0;
            }
            MouseOverOption(currentIndex);
        }

        private void NextOption()
        {
            MouseExitOption(currentIndex);
            currentIndex++;

            // With two options, pressing right on index 1 raises it to 2, which is clamped back to
            // 1.
            if (currentIndex >= zoomableInstances.Length)
            {
                currentIndex = zoomableInstances.Length - 1;
            }
            MouseOverOption(currentIndex);
        }

        public void SelectOption(int index)
        {
            buttons[index].onClick.Invoke();
        }

        private void MouseExitOption(int index)
        {
            zoomableInstances[index].OnMouseExit();
        }

        private void MouseOverOption(int index)
        {
            zoomableInstances[index].OnMouseOver();
        }

        private void HidePanel()
        {
            fadeCanvasGroup.Fade(false);
            isMenuActive = false;
        }

        //Buttons functions
        public void OnAgreementButtonNo()
        {
            saveSystem.SaveAgreement(false);
            OnExitAnalyticsAgreementPanel.Raise();
            HidePanel();
        }

        public void OnAgreementButtonYes()
        {
            saveSystem.SaveAgreement(true);
            // Only the yes path starts data collection; the no path just stores false.
            ReferenceSingleton<AnalyticsManager>.Instance.ConsentGiven();
            OnExitAnalyticsAgreementPanel.Raise();
            HidePanel();
        }

        public void OnEnterAnalyticsAgreementPanel()
        {
            fadeCanvasGroup.Fade(true);

            // Only input polling waits a frame; the fade above and the highlight below happen
            // immediately.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                isMenuActive = true;
            });

            // Mouse users get no starting highlight, while joystick users start on the first
            // option.
            if (!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                return;
            }

            ResetToFirstOption();
        }

        public void OnInputChangedToMouseToggleObjects(bool value)
        {
            // True means input switched to the mouse, so the joystick highlight is dropped; false
            // restores it on the same index.
            if (value)
            {
                MouseExitOption(currentIndex);
            }
            else
            {
                MouseOverOption(currentIndex);
            }
        }
    }
}
