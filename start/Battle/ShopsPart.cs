// The battle scene's shops: sentinel shop, forge and epic shop (issue 15).
namespace Start
{
    public static class ShopsPart
    {
        public static void Build()
        {
        }
    }
}
