/*
 * Moments that can trigger a dialogue, from the start of battle to defeat.
 */
namespace Astrea
{
    public enum DialogueTypeEnum
    {
        STARTOFBATTLE,
        ACTIVATION,
        SKILL,
        OVERCORRUPTION,
        DEFEAT,
        DIALOGUE
    }
}
