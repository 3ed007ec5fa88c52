// The battle scene's battle: GameStateManager, TurnManager, BattleHandler, the units, dice and HUD (issues 12, 13).
namespace Start
{
    public static class BattlePart
    {
        public static void Build()
        {
        }
    }
}
