using System;
using System.Collections.Generic;

namespace Astrea
{
    /// <summary>
    /// A character's starting blessings: the default set, and the sets that mods add, found by the
    /// mod's published id and then by the set id saved for the run.
    /// </summary>
    [Serializable]
    public class CharacterOmens
    {
        public List<OmenData> DefaultOmens = new List<OmenData>();
        [NonSerialized] public List<ModBlessingsSetInfo> CustomOmenList = new List<ModBlessingsSetInfo>();

        [Serializable]
        public class ModBlessingsSetInfo
        {
            public string PublishedId;
            public List<BlessingsSetInfo> BlessingsSetInfosList = new List<BlessingsSetInfo>();
        }

        [Serializable]
        public class BlessingsSetInfo
        {
            public string SetId;
            public List<OmenData> Omens = new List<OmenData>();
        }
    }
}
