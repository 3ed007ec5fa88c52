// The battle scene's run: BattleSceneInitializer, the run's state and the map view (issues 10, 11).
namespace Start
{
    public static class RunPart
    {
        public static void Build()
        {
        }
    }
}
