namespace Astrea
{
    /// <summary>
    /// A forge offer in the forge shop: the face that buying it lets the player forge onto a die.
    /// The purchase itself is handled by the ShopItemInstance on the same object.
    /// </summary>
    public class DiceFaceInstance2DForgeShop : DiceFaceInstance2D
    {
        public void InitializeShop(DiceFace diceFace)
        {
            Initialize(null, diceFace, CompendiumItemState.Discovered);
        }
    }
}
