using System;
using System.Collections.Generic;

namespace Astrea
{
    /// <summary>
    /// The paths between the nodes of consecutive map levels. Every node of a level leads to every
    /// node of the next one, so from any node the player can travel to any node of the next level.
    /// </summary>
    [Serializable]
    public class MapPaths
    {
        public List<MapPath> Paths = new List<MapPath>();

        public void Build(Map map)
        {
            Paths.Clear();

            for (int levelIndex = 0; levelIndex < map.MapLevels.Count - 1; levelIndex++)
            {
                int fromCount = map.MapLevels[levelIndex].NodeDatas.Count;
                int toCount = map.MapLevels[levelIndex + 1].NodeDatas.Count;

                for (int fromNodeIndex = 0; fromNodeIndex < fromCount; fromNodeIndex++)
                {
                    for (int toNodeIndex = 0; toNodeIndex < toCount; toNodeIndex++)
                    {
                        Paths.Add(new MapPath(levelIndex, fromNodeIndex, toNodeIndex));
                    }
                }
            }
        }

        /// <summary>
        /// Whether a node of the next level can be reached from the given node.
        /// </summary>
        public bool IsConnected(int fromLevelIndex, int fromNodeIndex, int toNodeIndex)
        {
            for (int i = 0; i < Paths.Count; i++)
            {
                MapPath path = Paths[i];
                if (path.FromLevelIndex == fromLevelIndex && path.FromNodeIndex == fromNodeIndex && path.ToNodeIndex == toNodeIndex)
                {
                    return true;
                }
            }

            return false;
        }
    }

    [Serializable]
    public class MapPath
    {
        public int FromLevelIndex;
        public int FromNodeIndex;
        public int ToNodeIndex;

        public MapPath(int fromLevelIndex, int fromNodeIndex, int toNodeIndex)
        {
            FromLevelIndex = fromLevelIndex;
            FromNodeIndex = fromNodeIndex;
            ToNodeIndex = toNodeIndex;
        }
    }
}
