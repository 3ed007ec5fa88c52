using System.Collections.Generic;
using System.Linq;
using Astrea;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Issue 22: a die met in a run is saved as discovered and the compendium shows it so.
    public class CompendiumTests
    {
        [Fact]
        public void DieMetInARunShowsDiscoveredInTheCompendiumAfterARestart()
        {
            string dataPath = TestGame.Start();
            TestGame.Type("click Yes", "click Skip", "click Title", "click Compendium");
            Assert.Equal(CompendiumItemState.Undiscovered, CometItem().CompendiumItemState);
            Assert.Equal("??????", CometItem().GetComponentInChildren<TMPro.TextMeshProUGUI>().text);

            // A reward of the run hands the die over, which discovers it.
            PlayerDice comet = Resources.Load<PlayerDice>("Dice/Player/CometDie");
            Resources.Load<DicesRewardsListsList>("Lists/DicesRewardsListsList").DiceDiscovered(new List<Dice> { comet }, true);

            TestGame.Start(dataPath);
            TestGame.Type("click Title", "click Compendium");
            Assert.Equal(CompendiumItemState.Discovered, CometItem().CompendiumItemState);
            Assert.Equal("Comet", CometItem().GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        }

        static DiceItem CometItem() => Object.FindObjectsOfType<DiceItem>().Single(item => item.Dice.name == "CometDie");
    }
}
