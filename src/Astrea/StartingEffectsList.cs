using System;

namespace Astrea
{
    /// <summary>
    /// The starting effects of an enemy for one difficulty level.
    /// </summary>
    [Serializable]
    public class StartingEffectsList
    {
        public StartingEffect[] startingEffects = new StartingEffect[0];
    }
}
