// The battle scene's end of a run: defeat, victory, score and XP (issue 18).
namespace Start
{
    public static class EndRunPart
    {
        public static void Build()
        {
        }
    }
}
