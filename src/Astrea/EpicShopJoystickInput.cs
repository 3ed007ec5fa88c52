namespace Astrea
{
    /// <summary>
    /// Gamepad control of the epic shop: the axis moves between the dice for sale, the shuffle and
    /// the leave button; select buys or presses, inspect reads a die, holding cancel leaves.
    /// </summary>
    public class EpicShopJoystickInput : ShopJoystickInput
    {
        public void Initialize(EpicShopPanel epicShopPanel)
        {
            InitializeShop(epicShopPanel);
        }
    }
}
