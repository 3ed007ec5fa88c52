namespace Astrea
{
    /// <summary>
    /// Gamepad control of the sentinel shop: the axis moves between the sentinels for sale, the
    /// shuffle and the leave button; select buys or presses, inspect reads a sentinel, play switches
    /// the cards between sentinels and their dice, holding cancel leaves.
    /// </summary>
    public class SentinelShopJoystickInput : ShopJoystickInput
    {
        private SentinelShopPanel sentinelShopPanel;

        public void Initialize(SentinelShopPanel sentinelShopPanel)
        {
            this.sentinelShopPanel = sentinelShopPanel;
            InitializeShop(sentinelShopPanel);
        }

        protected override void PlayButtonInput()
        {
            sentinelShopPanel.SwitchBetweenDiceCompanionButton.PressButton();
        }
    }
}
