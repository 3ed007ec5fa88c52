/*
 * Holds one map node's view data and name label, hands the data to its optional path icon, and
 * turns its visited and current highlight objects on or off as the map refresh asks.
 */
using TMPro;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The view of one map node: its name label, its visited and current highlights, and the path
    /// icon that shows the node's view data.
    /// </summary>
    public class NodeView : MonoBehaviour, INodeView
    {
        [Header("Components")]
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private GameObject visitedHighlight;
        [SerializeField] private GameObject currentHighlight;
        [SerializeField] private PathInstance pathInstance;

        private NodeViewData data;
        private int rowIndex;

        public void SetData(NodeViewData data)
        {
            this.data = data;

            // The path icon is optional; a node without one still keeps its data for GetData.
            if (pathInstance)
            {
                pathInstance.Initialize(data);
            }
        }

        public NodeViewData GetData()
        {
            return data;
        }

        public void SetName(string name)
        {
            nameText.SetText(name);
        }

        public string GetName()
        {
            return nameText.text;
        }

        /// <summary>
        /// The visited and current highlights are separate objects, so a node can show both at
        /// once.
        /// </summary>
        public void SetVisitedHighlight(bool wasVisited)
        {
            visitedHighlight.SetActive(wasVisited);
        }

        public void SetCurrentHighlight(bool isCurrent)
        {
            currentHighlight.SetActive(isCurrent);
        }

        public void SetRowIndex(int index)
        {
            rowIndex = index;
        }
    }
}
