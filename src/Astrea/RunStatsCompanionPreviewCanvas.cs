using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Sentinel card of the run statistics. Clicking a sentinel item of the run shows that
    /// sentinel at the level it had; the previous and next buttons walk through the run's
    /// sentinels, wrapping at both ends, and the switch button toggles between sentinel and die.
    /// </summary>
    public class RunStatsCompanionPreviewCanvas : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private CompanionRewardInstance companionReward;
        [SerializeField] private SwitchBetweenDiceCompanionButton switchBetweenDiceCompanionButton;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private Button previousButton;
        [SerializeField] private Button nextButton;

        private readonly List<SentinelItem> sentinelItems = new List<SentinelItem>();
        private SentinelItem currentSentinelItem;
        private bool isShowing;

        public CompanionRewardInstance CompanionReward => companionReward;
        public SwitchBetweenDiceCompanionButton SwitchBetweenDiceCompanionButton => switchBetweenDiceCompanionButton;
        public SentinelItem CurrentSentinelItem => currentSentinelItem;

        private void Awake()
        {
            previousButton.onClick.AddListener(() => ShowOtherSentinelItem(-1));
            nextButton.onClick.AddListener(() => ShowOtherSentinelItem(1));
        }

        /// <summary>
        /// Takes the run's sentinel items line by line, the order the previous and next buttons
        /// follow.
        /// </summary>
        public void SetListSentinelItems(List<List<ZoomableInstance>> sentinelItemLines)
        {
            sentinelItems.Clear();

            for (int i = 0; i < sentinelItemLines.Count; i++)
            {
                for (int j = 0; j < sentinelItemLines[i].Count; j++)
                {
                    sentinelItems.Add(sentinelItemLines[i][j].GetComponent<SentinelItem>());
                }
            }
        }

        /// <summary>
        /// Listener of the sentinel item selection. Items that are not in the run list (the
        /// compendium's) are ignored.
        /// </summary>
        public void OnSelectSentinelItem(SentinelItem sentinelItem)
        {
            if (!sentinelItems.Contains(sentinelItem))
            {
                return;
            }

            if (isShowing && sentinelItem == currentSentinelItem)
            {
                return;
            }

            currentSentinelItem = sentinelItem;
            ShowCurrentSentinel();
        }

        public void OnPreviousButtonFakeClick()
        {
            previousButton.onClick.Invoke();
        }

        public void OnNextButtonFakeClick()
        {
            nextButton.onClick.Invoke();
        }

        public void OnHideCompanionPreview()
        {
            companionReward.StoreDice3DSpawned();
            fadeCanvasGroup.Fade(false);
            isShowing = false;
        }

        private void ShowOtherSentinelItem(int step)
        {
            if (sentinelItems.Count == 0 || currentSentinelItem == null)
            {
                return;
            }

            int index = sentinelItems.IndexOf(currentSentinelItem);
            index = (index + step + sentinelItems.Count) % sentinelItems.Count;

            // The grid keeps the shown sentinel as its clicked item.
            currentSentinelItem.ResetClick();
            currentSentinelItem = sentinelItems[index];
            currentSentinelItem.OnClick();

            ShowCurrentSentinel();
        }

        /// <summary>
        /// Set up as the sentinel shop sets up its cards: the sentinel side first, with the switch
        /// offering its die.
        /// </summary>
        private void ShowCurrentSentinel()
        {
            companionReward.StoreDice3DSpawned();
            companionReward.InitializeCompanionReward(currentSentinelItem.RuntimeCompanionReward, false, false, CompendiumItemState.Discovered, CompanionPreviewType.PREVIEW);
            companionReward.ToggleDiceAndCompanion(false, CompendiumItemState.Discovered);
            switchBetweenDiceCompanionButton.SetToShowDice();

            if (!isShowing)
            {
                fadeCanvasGroup.Fade(true);
                isShowing = true;
            }
        }
    }
}
