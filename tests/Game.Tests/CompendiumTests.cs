using System.Collections.Generic;
using System.Linq;
using Astrea;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A die met in a run is saved as discovered and the compendium shows it so.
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

            // A tier that holds none of the character's dice shows an empty list, done populating.
            TestGame.Type("click TierFilter", "click Item 1: Safe");
            Assert.Empty(Object.FindObjectsOfType<DiceItem>());
            Assert.True(Object.FindObjectOfType<DiceCanvas>().IsDiceListPopulated());
        }

        // The blessings tab shows each blessing's state as the dice tab does: a blessing
        // the run handed over by its name, a locked one hidden behind the locked icon.
        [Fact]
        public void BlessingsTabShowsEachBlessingsState()
        {
            TestGame.Start(TestGame.StartRun());
            TestGame.Type("click Title", "click Compendium", "click BlessingsTab");
            Assert.Equal("MoonDawn_N", Blessing("MoonDawnOmenData").Find("Name").GetComponent<TMPro.TextMeshProUGUI>().text);
            Transform locked = Blessing("CrescentCharmOmenData");
            Assert.Equal("??????", locked.Find("Name").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.True(locked.Find("LockedIcon").gameObject.activeSelf);
        }

        static Transform Blessing(string name) => Object.FindObjectsOfType<OmenInstance>().Single(item => item.OmenData.name == name).transform;

        static DiceItem CometItem() => Object.FindObjectsOfType<DiceItem>().Single(item => item.Dice.name == "CometDie");
    }
}
