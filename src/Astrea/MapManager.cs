using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// The map screen: one row per map level with a button per node. In the map state, only the
    /// nodes of the next level that a path reaches from the current node can be pressed; visited nodes and the
    /// current one are highlighted. Pressing a node records the visit and travels there.
    /// </summary>
    public class MapManager : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private MapHistory mapHistory;
        [SerializeField] private NodeViewFactory nodeViewFactory;
        [SerializeField] private SaveSystem saveSystem;

        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private Transform rowsParent;
        [SerializeField] private GameObject nodeRowPrefab;

        private readonly List<GameObject> rows = new List<GameObject>();
        private readonly List<List<GameObject>> nodeViews = new List<List<GameObject>>();
        private bool mapOpened;

        /// <summary>
        /// Raised when the map opens or closes (BoolEvent OnToggleMap).
        /// </summary>
        public void OnToggleMap(bool value)
        {
            if (value)
            {
                ShowMap();
            }
            else
            {
                HideMap();
            }
        }

        /// <summary>
        /// Back on the map after a battle: a won boss ends the area, so the next area's map is
        /// made before the map shows.
        /// </summary>
        public void OnEnteredMap()
        {
            if (!mapHandler.IsStartingNewArea && mapHandler.BossBattle) mapHandler.ResetMapToNewArea();
            ShowMap();
        }

        public void ShowMap()
        {
            mapOpened = true;
            BuildMap();
            fadeCanvasGroup.Fade(true);

            ReferenceSingleton<InputManager>.Instance.InitializeMapJoystickInput(this);
        }

        public void HideMap()
        {
            mapOpened = false;
            fadeCanvasGroup.Fade(false);
        }

        /// <summary>
        /// Rebuilds every row from the map handler's current map.
        /// </summary>
        public void BuildMap()
        {
            ClearMap();

            Map map = mapHandler.Map;
            mapHandler.MapPaths.Build(map);

            // The map is shown top-down from the last level, so the boss row is the first child.
            for (int levelIndex = map.MapLevels.Count - 1; levelIndex >= 0; levelIndex--)
            {
                List<NodeData> nodeDatas = map.MapLevels[levelIndex].NodeDatas;

                GameObject row = Instantiate(nodeRowPrefab, rowsParent);
                row.name = nodeRowPrefab.name + "_" + levelIndex;
                rows.Add(row);

                DefaultNodeRow defaultNodeRow = row.GetComponent<DefaultNodeRow>();
                if (defaultNodeRow && nodeDatas.Count > 0)
                {
                    defaultNodeRow.SetSpacingFromNodeCount(nodeDatas.Count, levelIndex, mapHandler);
                }

                List<GameObject> levelNodeViews = new List<GameObject>();
                for (int nodeIndex = 0; nodeIndex < nodeDatas.Count; nodeIndex++)
                {
                    GameObject nodeView = nodeViewFactory.CreateNodeView(nodeDatas[nodeIndex], nodeIndex, levelIndex, row.transform, BeforeNodePressed);
                    levelNodeViews.Add(nodeView);
                }
                nodeViews.Insert(0, levelNodeViews);
            }

            RefreshNodes();
        }

        /// <summary>
        /// Updates the highlights and which nodes can be pressed.
        /// </summary>
        public void RefreshNodes()
        {
            int currentLevelIndex = mapHandler.CurrentAreaLevelIndex;
            int currentNodeIndex = mapHandler.MapPlayerTracker.CurrentNodeIndex;

            for (int levelIndex = 0; levelIndex < nodeViews.Count; levelIndex++)
            {
                int visitedNodeIndex = mapHistory.GetVisitedNode(levelIndex);

                for (int nodeIndex = 0; nodeIndex < nodeViews[levelIndex].Count; nodeIndex++)
                {
                    GameObject nodeViewGameObject = nodeViews[levelIndex][nodeIndex];

                    INodeView nodeView = nodeViewGameObject.GetComponent<INodeView>();
                    if (nodeView != null)
                    {
                        nodeView.SetVisitedHighlight(visitedNodeIndex == nodeIndex);
                        nodeView.SetCurrentHighlight(levelIndex == currentLevelIndex && nodeIndex == currentNodeIndex);
                    }

                    Button button = nodeViewGameObject.GetComponentInChildren<Button>();
                    if (button)
                    {
                        button.interactable = IsNodeReachable(levelIndex, nodeIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Only the map state lets a node be entered (the map opened from its button during a
        /// battle, a reward or a shop only shows the way). At the start of an area only the first
        /// level can be entered; later, only the nodes of the next level joined to the current
        /// node by a path.
        /// </summary>
        public bool IsNodeReachable(int levelIndex, int nodeIndex)
        {
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            if (gameStateManager.CurrentState != gameStateManager.MapState)
            {
                return false;
            }

            if (mapHandler.IsStartingNewArea)
            {
                return levelIndex == 0;
            }

            int currentLevelIndex = mapHandler.CurrentAreaLevelIndex;
            if (levelIndex != currentLevelIndex + 1)
            {
                return false;
            }

            return mapHandler.MapPaths.IsConnected(currentLevelIndex, mapHandler.MapPlayerTracker.CurrentNodeIndex, nodeIndex);
        }

        private void BeforeNodePressed(int nodeIndex, int areaLevelIndex, NodeViewData nodeViewData)
        {
            // Every node is turned off at once, so a second press cannot travel twice.
            for (int levelIndex = 0; levelIndex < nodeViews.Count; levelIndex++)
            {
                for (int i = 0; i < nodeViews[levelIndex].Count; i++)
                {
                    Button button = nodeViews[levelIndex][i].GetComponentInChildren<Button>();
                    if (button)
                    {
                        button.interactable = false;
                    }
                }
            }

            ReferenceSingleton<InputManager>.Instance.DisableMapJoystickInput();

            mapHistory.SetVisitedNode(areaLevelIndex, nodeIndex, nodeViewData ? nodeViewData.name : "");
            saveSystem.SaveMapHistory(false);
        }

        private void ClearMap()
        {
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i])
                {
                    // Destroy takes the row at the end of the frame: hidden now, its nodes are
                    // not among the map's buttons that the gamepad driver lists.
                    rows[i].SetActive(false);
                    Destroy(rows[i]);
                }
            }

            rows.Clear();
            nodeViews.Clear();
        }
    }
}
