/*
 * Kinds of difficulty modifier, covering starting effects, enemy changes, extra oracle fights,
 * periodic effects and a second boss.
 */
namespace Astrea
{
    public enum DifficultyLevelEnum
    {
        STARTINGEFFECT,
        INCREASEMAXCORRUPTION,
        MODIFYENEMIES,
        BROKENSHRINES,
        TARGETSRECEIVECORRUPTION,
        FIGHTTWOCORRUPTEDORACLES,
        FIGHTSIXCORRUPTEDORACLES,
        DONTRECOVERHEARTS,
        LEVELZERO,
        TURNONASTREANOCHANGES,
        EVERYXTURNSEFFECT,
        EVERYXACTIONS,
        DOUBLEBOSS
    }
}
