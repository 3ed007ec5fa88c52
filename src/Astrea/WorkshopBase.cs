using System;

namespace Astrea
{
    /// <summary>
    /// Workshop side of the mods.
    /// </summary>
    public class WorkshopBase
    {
        /// <summary>
        /// The manifest (modmanifest.json) at the root of a mod folder, read with Newtonsoft.Json.
        /// publishedId is the Workshop id, or "0" for a mod that was never published.
        /// </summary>
        [Serializable]
        public class ModInfo
        {
            public string publishedId;
        }
    }
}
