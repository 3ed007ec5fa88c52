/*
 * Value 5 skips 3 and 4, so BattleAction is 6 and None is 7.
 */
namespace Astrea
{
    public enum OmenDescriptionType
    {
        Direct,
        DirectBattleAction,
        DirectLogic,
        LogicBattleAction = 5,
        BattleAction,
        None
    }
}
