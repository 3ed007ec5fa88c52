/*
 * Which enemies a max-corruption increase applies to: all of them, non-bosses or bosses.
 */
namespace Astrea
{
    public enum IncreaseMaxCorruptionTypeEnum
    {
        EVERYENEMY,
        NONBOSSES,
        BOSSES
    }
}
