// The battle scene's developer tools of a debug build (issue 24).
namespace Start
{
    public static class DebugPart
    {
        public static void Build()
        {
        }
    }
}
