using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Custom struct to store a map
    /// </summary>
    [System.Serializable]
    public class Map
    {
        /// <summary>
        /// Levels in play order, with the boss level always last.
        /// </summary>
        public List<MapLevel> MapLevels = new List<MapLevel>();
    }

    [System.Serializable]
    public class MapLevel
    {
        /// <summary>
        /// Nodes the player can choose between on this level.
        /// </summary>
        public List<NodeData> NodeDatas = new List<NodeData>();
    }
}
