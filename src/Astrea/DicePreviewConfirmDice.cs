namespace Astrea
{
    /// <summary>
    /// The die card of the confirm canvas (ConfirmDiceCanvas): a plain dice preview, its 3D model
    /// stored again when the choice is confirmed or cancelled.
    /// </summary>
    public class DicePreviewConfirmDice : DicePreview
    {
    }
}
