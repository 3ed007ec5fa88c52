// The battle scene's map events and shrines (issue 16).
namespace Start
{
    public static class EventsPart
    {
        public static void Build()
        {
        }
    }
}
