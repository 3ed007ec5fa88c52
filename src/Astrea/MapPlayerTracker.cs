using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Custom class to store the player's position on the map
    /// </summary>
    [System.Serializable]
    public class MapPlayerTracker
    {
        /// <summary>
        /// -1 means no node or level has been picked yet in the current area.
        /// </summary>
        public int CurrentNodeIndex;
        public int CurrentAreaLevelIndex;

        /// <summary>
        /// 0-based index into the area order, capped at 3.
        /// </summary>
        public int CurrentAreaIndex;
    }
}
