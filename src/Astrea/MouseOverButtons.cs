using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// A hoverable button (HUD, menu and compendium buttons): it zooms when hovered and, after the
    /// tooltip delay, shows the description of its ButtonDescriptionData, optionally at fixed
    /// positions. The description can be switched off, leaving only the zoom.
    /// </summary>
    public class MouseOverButtons : ZoomableInstance
    {
        [Header("Button Description")]
        [SerializeField] protected ButtonDescriptionData buttonDescriptionData;
        [SerializeField] private bool disableButtonDescriptionData;

        [Header("Position Override")]
        [SerializeField] protected bool positionOverride;
        [SerializeField, ShowIf("positionOverride")] protected TransformPositionOverride[] transformPositionOverrides;

        public bool DisableButtonDescriptionData => disableButtonDescriptionData;

        public void SetDisableButtonDescriptionData(bool value) { disableButtonDescriptionData = value; }

        /// <summary>
        /// Takes effect from the next time the description is shown.
        /// </summary>
        public void SetButtonDescriptionData(ButtonDescriptionData buttonDescriptionData)
        {
            this.buttonDescriptionData = buttonDescriptionData;
        }

        public override void OnMouseOver()
        {
            if (disableButtonDescriptionData)
            {
                OnMouseOverNoActionDescriptionPanel();
                return;
            }

            base.OnMouseOver();
        }

        public override void InitializeActionDescriptionPanel()
        {
            if (positionOverride)
            {
                actionDescriptionPanel.OverridePositions(transformPositionOverrides);
            }

            actionDescriptionPanel.InitializeButtonDescription(buttonDescriptionData);
        }

        /// <summary>
        /// Presses the button as a click would, when it is interactable.
        /// </summary>
        public void ClickButton()
        {
            Button button = GetComponent<Button>();
            if (button != null && button.interactable)
            {
                button.onClick.Invoke();
            }
        }

        /// <summary>
        /// Returns the button to rest: no pending or shown description, default size, not hovered.
        /// </summary>
        public void ResetButton()
        {
            lockMouseOver = false;
            OnMouseExit();
            ResetScale();
            tooltipDelayCoroutine = null;
        }
    }
}
