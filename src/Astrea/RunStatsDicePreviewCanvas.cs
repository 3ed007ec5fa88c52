using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Die card of the run statistics. Clicking a dice item of the run shows its die; the previous
    /// and next buttons walk through the run's dice in grid order, wrapping at both ends.
    /// </summary>
    public class RunStatsDicePreviewCanvas : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private DicePreview dicePreview;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private Button previousButton;
        [SerializeField] private Button nextButton;

        private readonly List<DiceItem> diceItems = new List<DiceItem>();
        private DiceItem currentDiceItem;
        private bool isShowing;

        public DiceItem CurrentDiceItem => currentDiceItem;

        private void Awake()
        {
            previousButton.onClick.AddListener(() => ShowOtherDiceItem(-1));
            nextButton.onClick.AddListener(() => ShowOtherDiceItem(1));
        }

        public DicePreview GetDicePreview()
        {
            return dicePreview;
        }

        /// <summary>
        /// Takes the run's dice items line by line, the order the previous and next buttons follow.
        /// </summary>
        public void SetListDiceItems(List<List<ZoomableInstance>> diceItemLines)
        {
            diceItems.Clear();

            for (int i = 0; i < diceItemLines.Count; i++)
            {
                for (int j = 0; j < diceItemLines[i].Count; j++)
                {
                    diceItems.Add(diceItemLines[i][j].GetComponent<DiceItem>());
                }
            }
        }

        /// <summary>
        /// Listener of the dice item selection. Items that are not in the run list (the
        /// compendium's) are ignored.
        /// </summary>
        public void OnSelectDiceItem(DiceItem diceItem)
        {
            if (!diceItems.Contains(diceItem))
            {
                return;
            }

            if (isShowing && diceItem == currentDiceItem)
            {
                return;
            }

            currentDiceItem = diceItem;
            ShowCurrentDice();
        }

        public void OnPreviousButtonFakeClick()
        {
            previousButton.onClick.Invoke();
        }

        public void OnNextButtonFakeClick()
        {
            nextButton.onClick.Invoke();
        }

        public void OnHideDicePreview()
        {
            dicePreview.StoreDice3DSpawned();
            fadeCanvasGroup.Fade(false);
            isShowing = false;
        }

        private void ShowOtherDiceItem(int step)
        {
            if (diceItems.Count == 0 || currentDiceItem == null)
            {
                return;
            }

            int index = diceItems.IndexOf(currentDiceItem);
            index = (index + step + diceItems.Count) % diceItems.Count;

            // The grid keeps the shown die as its clicked item.
            currentDiceItem.ResetClick();
            currentDiceItem = diceItems[index];
            currentDiceItem.OnClick();

            ShowCurrentDice();
        }

        private void ShowCurrentDice()
        {
            dicePreview.StoreDice3DSpawned();
            dicePreview.Populate(currentDiceItem.Dice);

            if (!isShowing)
            {
                fadeCanvasGroup.Fade(true);
                isShowing = true;
            }
        }
    }
}
