/*
 * No defensive state, protection, or hollow skin.
 */
namespace Astrea
{
    public enum ProtectionHollowSkinEnum
    {
        NONE,
        PROTECTION,
        HOLLOWSKIN
    }
}
