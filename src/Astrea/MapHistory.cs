/*
 * Keeps, for each area of a run, the ordered list of nodes the player visited. The lists sit in
 * AreaDatas.VisitedAreas and are indexed by MapHandler's current area index.
 * OnResetToStartRunState leaves one empty entry for area 0, and SetupNextAreaAndSaveMapHistory
 * appends one per new area, so list positions follow area indexes. Saving and loading go through
 * SaveSystem.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;
using GalreNia.Events;

namespace Astrea

{
    [CreateAssetMenu(fileName = "MapHistory", menuName = "Data/Map/MapHistory")]
    public class MapHistory : ScriptableObject
    {
        public const int NO_INDEX = -1;
        public const int ANY_INDEX = -2; 
        [SerializeField]
        private SaveSystem saveSystem;
        [SerializeField]
        private MapHandler mapHandler;
        public AreaDatas AreaDatas;
        public List<AreaData>VisitedArea => AreaDatas.VisitedAreas;
        private int currentAreaIndex => mapHandler.CurrentAreaIndex;


        /// <summary>
        /// A record is skipped when the last one already has the same level, so normally each level
        /// is recorded once. For example, visits on levels 0, 0 and 1 store two records. The
        /// second-phase flag allows a repeat for the same level.
        /// </summary>
        public void SetVisitedNode(int levelIndex, int visitedNodeIndex, string infoNode, bool isAstreaSecondPhase = false)
        {
            List<NodeHistoryData> nodes = VisitedArea[currentAreaIndex].visitedNodes;
            if (nodes.Count > 0 && nodes[nodes.Count - 1].levelIndex == levelIndex && !isAstreaSecondPhase)
            {
                return;
            }
            VisitedArea[currentAreaIndex].visitedNodes.Add(new NodeHistoryData( levelIndex, visitedNodeIndex, infoNode));
        }

        /// <summary>
        /// Returns null when the current area has no entry or no visits yet.
        /// </summary>
        public NodeHistoryData GetLastVisitedNode() 
        {
            if (currentAreaIndex < VisitedArea.Count && VisitedArea[currentAreaIndex].visitedNodes.Count > 0)
            {
                return VisitedArea[currentAreaIndex].visitedNodes[VisitedArea[currentAreaIndex].visitedNodes.Count - 1];
            }

            return null;
        }

        /// <summary>
        /// The argument is a position in the visit list, not a record's levelIndex field, so it
        /// matches a map level only while one record was added per level in order.
        /// </summary>
        public int GetVisitedNode(int levelIndex)
        {
            if (!IsValidRange(levelIndex))
            {
                return NO_INDEX; //if can't find return -1
            }
            return VisitedArea[currentAreaIndex].visitedNodes[levelIndex].nodeIndex;
        }

        /// <summary>
        /// This reads VisitedArea at the current area index, so that area must already have an
        /// entry or the indexer throws.
        /// </summary>
        public bool IsValidRange(int levelIndex)
        {
            return ( levelIndex >= 0 && levelIndex < VisitedArea[currentAreaIndex].visitedNodes.Count);
        }

        [Button("Unvisit All")]
        public void OnResetToStartRunState()
        {
            VisitedArea.Clear();
            VisitedArea.Add(new AreaData(new List<NodeHistoryData>()));
        }

        [Button("NextArea")]
        public void SetupNextAreaAndSaveMapHistory()
        {
            VisitedArea.Add(new AreaData(new List<NodeHistoryData>()));
            saveSystem.SaveMapHistory(true);
        }

        [Button("Fetch History")]
        void FetchMapHistory()
        {
            fetchMapHistoryEvent?.Raise();
        }

        [Button("Load Map History")]
        void LoadMapHistory()
        {
            saveSystem.LoadMapHistory();
        }

        [SerializeField]
        private VoidEvent fetchMapHistoryEvent;

    }


    [System.Serializable]
    public class AreaDatas
    {
        public List<AreaData> VisitedAreas;
    }

    [System.Serializable]
    public class AreaData
    {
        public List<NodeHistoryData> visitedNodes;
        public AreaData(List<NodeHistoryData> visitedNodes)
        {
            this.visitedNodes = visitedNodes;
        }
    }
    
    [System.Serializable]
    public class NodeHistoryData
    {
        public int levelIndex;
        public int nodeIndex;
        public string infoNode;
        public NodeHistoryData(int levelIndex, int nodeIndex, string infoNode)
        {
            this.levelIndex = levelIndex;
            this.nodeIndex = nodeIndex;
            this.infoNode = infoNode;
        }
    }
}
