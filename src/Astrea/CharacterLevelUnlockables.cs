using System;

namespace Astrea
{
    /// <summary>
    /// What reaching a character level unlocks; a level that unlocks a character names it here.
    /// </summary>
    [Serializable]
    public class CharacterLevelUnlockables
    {
        public int level;
        public Character character;
    }
}
