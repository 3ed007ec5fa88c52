/*
 * Builds the statistics screen by taking one pooled PanelStatistics per configured
 * CharacterStatistics, placing it under a content rect, and refreshing it. A dedicated canvas is
 * shown or hidden for the tab. OnInitializeGameStatsAndCompendium has to run before language
 * refreshes can do anything, because Reload returns while no panels exist. The localization event
 * only raises a flag; the panels are redrawn later, when OnLanguageChanged calls Reload.
 */
using Astrea;
using GalreNia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CanvasStatistics : MonoBehaviour
{
    [Header("Components")]
    [SerializeField] private CharacterStatistics[] characterStatistics;
    [SerializeField] private PanelStatistics panelPrefab;
    [SerializeField] private RectTransform content;
    [SerializeField] private Scrollbar scrollbar;
    [SerializeField] private Canvas statisticsCanvas;

    private PanelStatistics[] panels;

    private bool _languageChanged;
    private bool initialized;

    public void OnInitializeGameStatsAndCompendium()
    {
        Initialize();
        UpdateCanvas();
        
        // Deferred by one frame so the scrollbar reset lands after the layout rebuilt in
        // UpdateCanvas.
        InvokeAlternatives.InvokeAfterFrame(this, () =>
        {
            // Resetting the scrollbar
            scrollbar.size = 0;
            scrollbar.value = 1;
        });
    }
    public void OnLanguageChanged()
    {
        Reload();
    }

    private void Reload()
    {
        if (panels == null)
        {
            return;
        }

        // Redraws only when a language change has been flagged since the last reload, and clears
        // the flag first.
        if (_languageChanged)
        {
            _languageChanged = false;
            UpdateCanvas();
        }
    }

    private void UpdateCanvas()
    {
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].Reload();
        }

        // Forces the layout to recompute now, so size changes from the reloaded texts apply in
        // this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(content);
    }

    private void Start()
    {
        // Only raises the flag; the actual redraw waits until OnLanguageChanged calls Reload.
        ReferenceSingleton<LocalizationManager>.Instance.OnLanguageChanged += () =>
        {
            _languageChanged = true;
        };
    }

    private void Initialize()
    {
        panels = new PanelStatistics[characterStatistics.Length];

        for (int i = 0; i < characterStatistics.Length; i++)
        {
            // Panels come from the pool by prefab name and are parented to content, in the same
            // order as characterStatistics.
            PanelStatistics panel = ReferenceSingleton<PoolHandler>.Instance.GetObject(panelPrefab.name, content).GetComponent<PanelStatistics>();
            panel.Initialize(characterStatistics[i]);
            panels[i] = panel;
        }
        
        initialized = true;
    }

    private void Clear()
    {
        // The loop ends only if StoreObject detaches each child from content. Every child must
        // also carry a PanelStatistics.
        while (content.childCount > 0)
        {
            Transform child = content.GetChild(0);
            child.GetComponent<PanelStatistics>().Clear();

            ReferenceSingleton<PoolHandler>.Instance.StoreObject(child.gameObject);
        }
    }

    public void StatisticsTabPressed()
    {
        // Toggling the Canvas component hides the tab without deactivating its GameObject.
        statisticsCanvas.enabled = true;
    }
    public void OtherTabPressed()
    {
        statisticsCanvas.enabled = false;
    }
}
