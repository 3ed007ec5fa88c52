using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the dice reward: the axis moves between the offered dice and the panel's
    /// buttons, select takes the highlighted die, inspect reads its faces, holding cancel skips.
    /// </summary>
    public class DiceRewardJoystickInput : PanelRewardJoystickInput
    {
        public void Initialize(DiceRewardPanel diceRewardPanel)
        {
            isInspecting = false;
            InitializePanel(diceRewardPanel);
        }

        [Header("Inspect")]
        [SerializeField] private ShopRewardDicePreviewJoystickInput shopRewardDicePreviewJoystickInput;

        private bool isInspecting;

        /// <summary>
        /// Inspect opens the faces of the highlighted dice card; while open, the card's input has the
        /// frame, and closing it brings the card's highlight back.
        /// </summary>
        protected override bool DetailButtonInput()
        {
            ZoomableInstance zoomableInstance = GetCurrentZoomableInstance();

            if (isInspecting)
            {
                if (!shopRewardDicePreviewJoystickInput.DetailButtonInput(zoomableInstance))
                {
                    isInspecting = false;
                    CurrentZoomableInstanceOnMouseOverExit(true);
                }
                return true;
            }

            if (inputManager.GetInspectButtonUp() && zoomableInstance.GetComponentInChildren<DicePreview>() != null)
            {
                shopRewardDicePreviewJoystickInput.Inspect(zoomableInstance);
                isInspecting = shopRewardDicePreviewJoystickInput.DicePreviewOn;
                return true;
            }

            return false;
        }
    }
}
