// The battle scene's reward panels of a won battle (issue 14).
namespace Start
{
    public static class RewardsPart
    {
        public static void Build()
        {
        }
    }
}
