// The battle scene's pause menu and its settings (issue 20).
namespace Start
{
    public static class PausePart
    {
        public static void Build()
        {
        }
    }
}
