/*
 * Frame waits before a state change; HexAction asks for the corruption-update wait when
 * re-entering choose-action.
 */
namespace Astrea
{
    public enum WaitForFramesType
    {
        NoFrame,
        ThreeFrames,
        WaitToUpdateCorruptionFrames
    }
}
