/*
 * Six modes for a companion preview, from a plain preview to upgrades.
 */
namespace Astrea
{
    public enum CompanionPreviewType
    {
        PREVIEW,
        CHANGESENTINEL,
        DUPLICATESENTINEL,
        ADDSTARTINGEFFECT,
        MAXUPGRADE,
        UPGRADE
    }
}
