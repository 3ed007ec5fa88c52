/*
 * A zoomable UI element that shows a node's icon and keeps its NodeViewData, so the description
 * panel shows only the node's name.
 */
using Astrea;
using GalreNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PathInstance : ZoomableInstance
{
    [Header("Components")]
    [SerializeField] private Image pathImage;

    private NodeViewData _pathData;

    public NodeViewData PathData => _pathData;

    /// <summary>
    /// Must run before InitializeActionDescriptionPanel, which passes along the data stored here.
    /// </summary>
    public void Initialize(NodeViewData nodeViewData)
    {
        pathImage.sprite = nodeViewData.Icon;

        _pathData = nodeViewData;
    }

    public override void InitializeActionDescriptionPanel()
    {
        actionDescriptionPanel.InitializeOnlyNameActionDescriptionPanel(_pathData);
    }
}
