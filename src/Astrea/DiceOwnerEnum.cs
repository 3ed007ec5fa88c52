/*
 * Who owns a die: the player, a companion or an enemy.
 */
namespace Astrea
{
    public enum DiceOwnerEnum
    {
        PLAYER,
        COMPANION,
        ENEMY
    }
}
