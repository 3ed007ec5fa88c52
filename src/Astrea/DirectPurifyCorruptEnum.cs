/*
 * Whether an effect resolves normally or purifies or corrupts directly.
 */
namespace Astrea
{
    public enum DirectPurifyCorruptEnum
    {
        Normal,
        DirectPurify,
        DirectCorrupt
    }
}
