/*
 * Four options for a random companion pick, the last being NO_UNKNOWN_DEVICE.
 */
namespace Astrea.BattleActions
{
    public enum RandomCompanionEnum
    {
        RECYCLE,
        EMULATE,
        ANY,
        NO_UNKNOWN_DEVICE
    }
}
