using System;
using System.Collections.Generic;
using Astrea.BattleActions;

namespace Astrea
{
    /// <summary>
    /// A character's virtues (runes): the default set, and the sets that mods add, found by the
    /// mod's published id and then by the set id saved for the run.
    /// </summary>
    [Serializable]
    public class CharacterRunes
    {
        public Rune[] DefaultRunes = new Rune[0];
        [NonSerialized] public List<ModVirtueInfo> CustomRunesList = new List<ModVirtueInfo>();

        [Serializable]
        public class ModVirtueInfo
        {
            public string PublishedId;
            public List<VirtueSetInfo> VirtuesSetInfosList = new List<VirtueSetInfo>();
        }

        [Serializable]
        public class VirtueSetInfo
        {
            public string SetId;
            public Rune[] Runes = new Rune[0];
        }
    }
}
