/*
 * Left or right direction for a feedback element.
 */
namespace Astrea
{
    public enum FeedbackDirectionEnum
    {
        LEFT,
        RIGHT
    }
}
