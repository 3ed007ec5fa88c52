// The battle scene's tutorial and dialogue (issue 21).
namespace Start
{
    public static class TutorialPart
    {
        public static void Build()
        {
        }
    }
}
