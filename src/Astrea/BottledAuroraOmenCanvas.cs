/*
 * Drives the on-screen panel for a bottled-aurora choice: showing it, rerolling the hand,
 * cancelling, and hiding or revealing the panel. Showing turns on and fades in the outer group,
 * hands this component to InputManager for joystick setup and raises the glyph-panel event. Reroll
 * and cancel each do their action and then fade the outer group out. Hide and unhide only fade the
 * inner panel, and they swap the two buttons only when no joystick is in use.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using GalreNia.Events;
    using System.Collections.Generic;
    using UnityEngine;

    public class BottledAuroraOmenCanvas : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField]
        private FadeCanvasGroup fadeCanvasGroup;

        [SerializeField]
        private RerollAction rerollAction;

        [SerializeField]
        private GameObject hideButton;

        [SerializeField]
        private GameObject unhideButton;

        [SerializeField]
        private FadeCanvasGroup bottleAuroraOmenPanelFadeCanvasGroup;

        [Header("Joystick")]
        [SerializeField]
        private List<ZoomableInstance> bottledAuroraOmenZoomableInstances;

        [Header("Events")]
        [SerializeField]
        private VoidEvent OnShowHideGlyphPanel;

        public GameObject HideButton
        {
            get { return this.hideButton; }
        }

        public GameObject UnhideButton
        {
            get { return this.unhideButton; }
        }

        public List<ZoomableInstance> BottledAuroraOmenZoomableInstances
        {
            get { return this.bottledAuroraOmenZoomableInstances; }
        }

        public void OnShowBottledAuroraCanvas()
        {
            // The group is switched on before it fades in. Fading out does not switch it back off
            // here.
            this.fadeCanvasGroup.gameObject.SetActive(true);
            this.fadeCanvasGroup.Fade(true);
            ReferenceSingleton<InputManager>.Instance.InitializeBottleAuroraJoystickInput(this);
            this.OnShowHideGlyphPanel.Raise();
        }

        public void RerollHandButtonPressed()
        {
            // The reroll runs before the fade-out starts, so the hand is rerolled while the canvas
            // is still showing.
            this.rerollAction.RerollHandOmenCast();
            this.fadeCanvasGroup.Fade(false);
        }

        public void CancelButtonPressed()
        {
            // Cancelling reports to the draw-dice state of GameStateManager instead of rerolling.
            // The canvas fades out in both cases.
            ReferenceSingleton<GameStateManager>.Instance.DrawDiceState.BottledAuroraCanceled();
            this.fadeCanvasGroup.Fade(false);
        }

        public void HideButtonPressed()
        {
            this.ToggleBottleAuroraCanvas(false);
        }

        public void UnhideButtonPressed()
        {
            this.ToggleBottleAuroraCanvas(true);
            // With a joystick, revealing the panel raises the glyph-panel event again, as it does
            // on first show. Hiding never raises it.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed == true)
            {
                this.OnShowHideGlyphPanel.Raise();
            }
        }

        private void ToggleBottleAuroraCanvas(bool value)
        {
            // With a joystick, the buttons keep their current state and only the panel fades. With
            // mouse or touch, exactly one button is shown: true shows Hide and false shows Unhide.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed == false)
            {
                this.hideButton.gameObject.SetActive(value);
                this.unhideButton.gameObject.SetActive(!value);
            }
            this.bottleAuroraOmenPanelFadeCanvasGroup.Fade(value);
        }
    }
}
