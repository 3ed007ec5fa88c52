using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Die card of the compendium's dice tab. A click fixes the die shown; hovering another item
    /// shows that one until ShowLastDice brings the clicked die back.
    /// </summary>
    public class CompendiumDicePreview : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private DicePreview dicePreview;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;

        private Dice lastDice;
        private CompendiumItemState lastCompendiumItemState;

        private Dice shownDice;
        private CompendiumItemState shownCompendiumItemState;
        private bool isShowing;

        public void OnClickToShowDicePreview(Dice dice, CompendiumItemState compendiumItemState)
        {
            lastDice = dice;
            lastCompendiumItemState = compendiumItemState;

            ShowDicePreview(dice, compendiumItemState);
        }

        public void OnMouseOverToShowDicePreview(Dice dice, CompendiumItemState compendiumItemState)
        {
            ShowDicePreview(dice, compendiumItemState);
        }

        /// <summary>
        /// Nothing is shown before the first click.
        /// </summary>
        public void ShowLastDice()
        {
            if (lastDice == null)
            {
                return;
            }

            ShowDicePreview(lastDice, lastCompendiumItemState);
        }

        public void HideDicePreview()
        {
            dicePreview.StoreDice3DSpawned();
            fadeCanvasGroup.Fade(false);
            isShowing = false;
        }

        private void ShowDicePreview(Dice dice, CompendiumItemState compendiumItemState)
        {
            if (isShowing && shownDice == dice && shownCompendiumItemState == compendiumItemState)
            {
                return;
            }

            // The previous die's model goes back to the pool before the card spawns the new one.
            dicePreview.StoreDice3DSpawned();
            dicePreview.gameObject.SetActive(true);
            dicePreview.Populate(dice, false, compendiumItemState);

            shownDice = dice;
            shownCompendiumItemState = compendiumItemState;

            if (!isShowing)
            {
                fadeCanvasGroup.Fade(true);
                isShowing = true;
            }
        }
    }
}
