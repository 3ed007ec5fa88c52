/*
 * Three dice containers; HexAction sends gained dice to DrawPool or Discard.
 */
namespace Astrea
{
    public enum BagEnum
    {
        DicePool,
        DrawPool,
        Discard
    }
}
