// The battle scene's dice pool viewer (issue 22).
namespace Start
{
    public static class DicePoolPart
    {
        public static void Build()
        {
        }
    }
}
