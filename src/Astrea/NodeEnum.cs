/*
 * Map node kinds: battle tiers, two event kinds, reward, shop and the corrupted oracle battle.
 */
namespace Astrea
{
    public enum NodeEnum
    {
        BATTLENORMAL, BATTLEHARD, BATTLEBOSS, EVENT, NOTRANDOMEVENT, REWARD, SHOP, BATTLECORRUPTEDORACLE
    }
}
