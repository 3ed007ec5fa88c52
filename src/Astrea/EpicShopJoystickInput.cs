using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the epic shop: the axis moves between the dice for sale, the shuffle and
    /// the leave button; select buys or presses, inspect reads a die, holding cancel leaves.
    /// </summary>
    public class EpicShopJoystickInput : ShopJoystickInput
    {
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

        public void Initialize(EpicShopPanel epicShopPanel)
        {
            isInspecting = false;
            InitializeShop(epicShopPanel);
        }
    }
}
