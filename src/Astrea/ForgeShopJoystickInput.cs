using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the forge shop: the axis moves between the faces for sale, the shuffle and
    /// the leave button; select buys or presses, holding cancel leaves.
    /// </summary>
    public class ForgeShopJoystickInput : ShopJoystickInput
    {
        public void Initialize(ForgeShopPanel forgeShopPanel)
        {
            InitializeShop(forgeShopPanel);
        }
    }
}
