using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Sentinels tab of the compendium: every sentinel of every character as a sentinel item,
    /// under a title with the discovered count. A click on a discovered sentinel shows it on the
    /// preview card.
    /// </summary>
    public class SentinelsCanvas : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Canvas sentinelsCanvasCanvas;
        [SerializeField] private Transform content;
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private CompanionRewardInstance sentinelPreview;

        [Header("Prefab")]
        [SerializeField] private SentinelItem prefabSentinelItem;

        [Header("Sentinels Data")]
        [SerializeField] private CompanionsListsList companionsListsList;

        private readonly List<SentinelItem> sentinelItems = new List<SentinelItem>();
        private SentinelItem currentSentinelItem;

        public void Initialize()
        {
            PopulateSentinels();
            SetTitleText();
        }

        public void SentinelsTabPressed()
        {
            sentinelsCanvasCanvas.enabled = true;
        }

        public void OtherTabPressed()
        {
            sentinelPreview.StoreDice3DSpawned();
            sentinelsCanvasCanvas.enabled = false;
        }

        /// <summary>
        /// Reloads the items so names follow the new language.
        /// </summary>
        public void OnLanguageChanged()
        {
            for (int i = 0; i < sentinelItems.Count; i++)
            {
                sentinelItems[i].Reload();
            }
            SetTitleText();
        }

        /// <summary>
        /// Rebuilds the list, each sentinel at its first level.
        /// </summary>
        public void PopulateSentinels()
        {
            PoolHandler poolHandler = ReferenceSingleton<PoolHandler>.Instance;

            for (int i = 0; i < sentinelItems.Count; i++)
            {
                poolHandler.StoreObject(sentinelItems[i].gameObject);
            }
            sentinelItems.Clear();
            currentSentinelItem = null;

            poolHandler.AddPool(prefabSentinelItem.gameObject);

            CompanionsList[] companionsLists = companionsListsList.CompanionsLists;
            for (int i = 0; i < companionsLists.Length; i++)
            {
                foreach (CompanionData companionData in companionsLists[i].Companions)
                {
                    SentinelItem sentinelItem = poolHandler.GetObject(prefabSentinelItem.name, content).GetComponent<SentinelItem>();
                    sentinelItem.SetSentinel(companionData, 0, false, new List<StartingEffect>(), 0, sentinelItems.Count);
                    sentinelItem.ResetClick();
                    sentinelItems.Add(sentinelItem);
                }
            }
        }

        /// <summary>
        /// Listener of the sentinel item selection. Items of other lists, and sentinels not yet
        /// discovered, are not shown.
        /// </summary>
        public void OnSelectSentinelItem(SentinelItem sentinelItem)
        {
            if (!sentinelItems.Contains(sentinelItem) || sentinelItem == currentSentinelItem)
            {
                return;
            }

            if (currentSentinelItem != null)
            {
                currentSentinelItem.ResetClick();
            }
            currentSentinelItem = sentinelItem;

            if (sentinelItem.CompendiumItemState != CompendiumItemState.Discovered)
            {
                return;
            }

            sentinelPreview.StoreDice3DSpawned();
            sentinelPreview.InitializeCompanionReward(sentinelItem.RuntimeCompanionReward, false, false, CompendiumItemState.Discovered, CompanionPreviewType.PREVIEW);
            sentinelPreview.ToggleDiceAndCompanion(false, CompendiumItemState.Discovered);
        }

        private void SetTitleText()
        {
            title.text = $"{ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("Sentinels")} ({companionsListsList.GetSentinelDiscoveredAmount()}/{companionsListsList.GetSentinelTotal()})";
        }
    }
}
