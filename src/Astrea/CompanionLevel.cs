using System;

namespace Astrea
{
    /// <summary>
    /// One level of a sentinel: the die it rolls and the effects it starts the battle with.
    /// </summary>
    [Serializable]
    public class CompanionLevel
    {
        public Dice CompanionDice;
        public StartingEffect[] StartingEffects = new StartingEffect[0];
    }
}
