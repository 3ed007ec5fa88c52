/*
 * Where a companion reward item appears: a reward, a preview or one of two shops.
 */
namespace Astrea
{
    public enum CompanionRewardInstanceType
    {
        REWARD,
        PREVIEW,
        NEWCOMPANIONSHOP,
        COMPANIONUPGRADESHOP
    }
}
