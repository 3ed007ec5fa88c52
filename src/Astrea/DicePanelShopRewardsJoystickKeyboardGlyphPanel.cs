namespace Astrea
{
    /// <summary>
    /// Glyph hint panel of the dice panels of shops and rewards, shown only while a controller is
    /// in use.
    /// </summary>
    public class DicePanelShopRewardsJoystickKeyboardGlyphPanel : SettingsCanvasJoystickKeyboardGlyphPanelBase
    {
    }
}
