using System;
using System.Collections.Generic;

namespace Astrea
{
    /// <summary>
    /// The sentinel sets that mods add for a character, found by the mod's published id and then
    /// by the set id saved for the run. A set may leave slots empty.
    /// </summary>
    [Serializable]
    public class CharacterCompanions
    {
        [NonSerialized] public List<ModSentinelsSetsInfo> CustomCompanionsList = new List<ModSentinelsSetsInfo>();

        [Serializable]
        public class ModSentinelsSetsInfo
        {
            public string PublishedId;
            public List<SentinelSetInfo> SentinelSetInfosList = new List<SentinelSetInfo>();
        }

        [Serializable]
        public class SentinelSetInfo
        {
            public string SetId;
            public List<CompanionData> Sentinels = new List<CompanionData>();
        }
    }
}
