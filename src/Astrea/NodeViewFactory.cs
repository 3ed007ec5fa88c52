using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Holds every node view and builds the node buttons of the map: each button shows the view
    /// that fits its node, and pressing it travels to the node through the map handler.
    /// </summary>
    [CreateAssetMenu(fileName = "NodeViewFactory", menuName = "Data/Map/NodeViewFactory")]
    public class NodeViewFactory : ScriptableObject
    {
        [Header("Node Views")]
        [SerializeField] private List<NodeViewData> allNodeViews = new List<NodeViewData>();

        [Header("Node Prefab")]
        [SerializeField] private GameObject nodeViewPrefab;

        [Header("Map")]
        [SerializeField] private MapHandler mapHandler;

        public List<NodeViewData> AllNodeViews => allNodeViews;

        /// <summary>
        /// The view made for this node if there is one, else the view of its node kind, else null.
        /// </summary>
        public NodeViewData GetNodeViewData(NodeData nodeData)
        {
            NodeViewData bestNodeViewData = null;
            int bestScore = 0;

            for (int i = 0; i < allNodeViews.Count; i++)
            {
                int score = allNodeViews[i].GetMatchScore(nodeData);
                if (score > bestScore)
                {
                    bestScore = score;
                    bestNodeViewData = allNodeViews[i];
                }
            }

            return bestNodeViewData;
        }

        /// <summary>
        /// Creates the button of one node under parent. Pressing it runs beforeNodePressed (the map
        /// records the visit there) and then travels to the node.
        /// </summary>
        public GameObject CreateNodeView(NodeData nodeData, int nodeIndex, int areaLevelIndex, Transform parent, Action<int, int, NodeViewData> beforeNodePressed = null)
        {
            GameObject nodeViewGameObject = Instantiate(nodeViewPrefab, parent);
            nodeViewGameObject.name = nodeViewPrefab.name + "_" + areaLevelIndex + "_" + nodeIndex;

            NodeViewData nodeViewData = GetNodeViewData(nodeData);

            INodeView nodeView = nodeViewGameObject.GetComponent<INodeView>();
            if (nodeView != null)
            {
                if (nodeViewData)
                {
                    nodeView.SetData(nodeViewData);
                    nodeView.SetName(nodeViewData.ButtonName);
                }
                nodeView.SetRowIndex(areaLevelIndex);
            }
            else if (nodeViewData)
            {
                Image image = nodeViewGameObject.GetComponentInChildren<Image>();
                if (image)
                {
                    image.sprite = nodeViewData.Icon;
                }
            }

            Button button = nodeViewGameObject.GetComponentInChildren<Button>();
            if (button)
            {
                button.onClick.AddListener(() =>
                {
                    beforeNodePressed?.Invoke(nodeIndex, areaLevelIndex, nodeViewData);
                    mapHandler.NodePressed(nodeIndex, areaLevelIndex);
                });
            }

            return nodeViewGameObject;
        }
    }
}
