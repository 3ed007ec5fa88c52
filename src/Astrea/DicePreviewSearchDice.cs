/*
 * A dice preview for the search-dice-on-pool choice. Populate drops its reward and compendium
 * arguments and remembers the shown die, and DiceChosen later hands that same die to the
 * SearchDiceOnPoolAction held by the serialized reference, so Populate must run first.
 */
using Astrea;

using GalreNia.Events;
using GalreNia.Variables;

using UnityEngine;

using Dice = Astrea.Dice;
using SearchDiceOnPoolAction = Astrea.BattleActions.SearchDiceOnPoolAction;

namespace Astrea
{
    public class DicePreviewSearchDice : DicePreview
    {
        [Header("Battle Action Reference")]
        [SerializeField]
        private BattleActionReference searchDiceOnPoolActionReference;

        private Dice dice;

        public override void Populate(Dice dice, bool diceReward = false, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            base.Populate(dice, false);

            this.dice = dice;
        }

        public void DiceChosen()
        {
            (searchDiceOnPoolActionReference.Value as SearchDiceOnPoolAction).DiceChosen(dice);
        }
    }
}
