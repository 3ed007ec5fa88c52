using System.Linq;
using Astrea;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The character chosen in the main menu starts a new run with its own dice.
    public class NewRunTests
    {
        [Fact]
        public void PlayStartsANewRunWithTheChosenCharactersDiceInThePool()
        {
            // A profile past the tutorial, with a second character unlocked.
            TestGame.StartRun(character: "Cellarius");

            Assert.Equal(GameScenesUtils.BATTLE_SCENE, TestGame.SceneIndex);
            PlayerDiceInventoryData pool = Resources.Load<PlayerDiceInventoryData>("Player/DicePool");
            Assert.Equal(new[] { "EmberDie", "SparkDie" }, pool.InventoryItems.Select(item => item.dice.name));
            Assert.Equal(5, pool.GetDicesAmount());
        }
    }
}
